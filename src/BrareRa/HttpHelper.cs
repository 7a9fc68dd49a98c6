/*
 * Wraps every client call to the game server. Each public method builds a URL, usually with
 * Utils.GenFullUrl, and may encrypt a JSON payload into a {dataMode, data} envelope before passing
 * it to SendRequsetGET or SendRequsetPost. Those two senders go through BestHTTP with an
 * Authorization header built from LoginManager's token. They turn every outcome, even no response,
 * into a ResponseData, drive the GlobalHttpUIShield overlay, and then invoke the caller's
 * callback. Most endpoint callbacks copy server values into the GamePlayData or GameArchiveData
 * singletons before forwarding the result, while the in-app purchase methods build their own
 * requests and chain receipt verification into item delivery.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using BestHTTP;
using SA.Common.Pattern;
using SA.iOS.Events;
using SA.iOS.StoreKit;
using SA.Nendo.iOS;
using LitJson;

namespace BrareRa
{
    public class HttpHelper
    {
        /// <summary>
        /// Becomes true only when the announcement check started by LoadGameData returns code 504
        /// or 505; from then on LoadGameData answers at once without sending anything. Being public
        /// and static, any code can set it back to false to make LoadGameData run its requests
        /// again.
        /// </summary>
        static public bool isLoad = false;
        /// <summary>
        /// Diamond amount that buyCoin switches on to pick a store product; only 60, 300, 980,
        /// 1980, 3280 and 6480 start a purchase, and any other value buys nothing.
        /// </summary>
        static int buyDiamNum;

        /// <summary>
        /// Maps a server result code to a user-facing message. Most codes give fixed text.
        /// LOGIN_FAILD_INACTIVE appends the unlock_time entry of the response data, QUERY_FAILED
        /// appends the server msg after a newline, and PARAMETER_ERROR returns msg alone. Every
        /// code not listed, including success codes, falls through to the default text.
        /// </summary>
        public static string LogError(ResponseData data)
        {
            // The integer from the response is cast straight to the enum; a value with no matching
            // member is still a valid cast and simply reaches the default branch.
            StatusCode code = (StatusCode)data.code;
            switch (code)
            {
                case StatusCode.SIGNUP_PASSWORD_ERROR:
                    return "密码格式错误（6~16位数字、字母、字符至少包含两种）";

                case StatusCode.SIGNUP_PASSWORD_DIFFER:
                    return "密码输入不一致";

                case StatusCode.SIGNUP_USERNAME_ERROR:
                    return "用户名格式错误（6-16位数字、字母、下划线组合）";

                case StatusCode.SIGNUP_USERNAME_EXIST:
                    return "该用户名已被注册";

                case StatusCode.BIND_ACCOUNT_ALREADY_BIDN:
                    return "绑定失败,用户已绑定";

                case StatusCode.BIND_ACCOUNT_USERNAME_EXIST:
                    return "绑定失败,用户名已存在";

                case StatusCode.BIND_ACCOUNT_USERNAME_ILLEGAL:
                    return "绑定失败,用户名非法";


                case StatusCode.LOGIN_USERNAME_NOT_EXIST:
                    return "用户不存在";

                case StatusCode.LOGIN_USERNAME_EMPTY:
                    return "请输入用户名";

                case StatusCode.LOGIN_PASSWORD_ERROR:
                    return "密码错误";

                case StatusCode.LOGIN_PASSWORD_EMPTY:
                    return "请输入密码";

                case StatusCode.LOGIN_FAILD_INACTIVE:
                    // Hashtable returns null for a missing key and string concatenation treats
                    // null as empty, so a reply without unlock_time still yields the prefix text
                    // without throwing at this point.
                    return "账号已锁，解锁日期：" + data.data["unlock_time"];

                case StatusCode.CHANGE_PASSWORD_FAILD_SMS_CODE_ERROR:
                    return "短信验证码错误";

                case StatusCode.NICKNAME_ILLEGAL:
                    return "昵称非法";

                case StatusCode.NICKNAME_EXIST:
                    return "昵称已存在";

                case StatusCode.NICKNAME_FORMAT_ERROR:
                    return "昵称格式错误";

                case StatusCode.MD5_INVALID:
                    return "Md5验证失效";

                case StatusCode.UPGRADE_CARD_FAILED_CARD_NOT_EXIST:
                    return "升级卡牌失败:玩家没有该卡";

                case StatusCode.UPGRADE_CARD_FAILED_MAX_LV:
                    return "升级卡牌失败:已达到最高级";

                case StatusCode.UPGRADE_CARD_FAILED_NOT_ENOUGH_COIN:
                    return "升级卡牌失败:金币不足";

                case StatusCode.UPGRADE_CARD_FAILED_NOT_ENOUGH_CARD:
                    return "升级卡牌失败:卡牌不足";

                case StatusCode.PURCHASE_FAILED_NOT_ENOUGH_COIN:
                    return "购买失败:金币不足";

                case StatusCode.PURCHASE_FAILED_NOT_ENOUGH_DIAMOND:
                    return "购买失败:钻石不足";

                case StatusCode.PURCHASE_FAILED_UNKNOWN:
                    return "购买失败:未知错误";

                case StatusCode.EMAIL_FORMAT_ERROR:
                    return "邮箱格式非法";

                case StatusCode.BIND_ACCOUNT_PHONE_EXIST:
                    return "该手机已经被绑定";

                case StatusCode.LOGIN_INVALID:
                    return "登陆失效";

                case StatusCode.PHONE_FORMAT_ERROR:
                    return "号码格式错误";

                case StatusCode.SMS_GET_ERROR:
                    return "验证码获取失败";

                case StatusCode.SMS_POST_ERROR:
                    return "验证码错误";

                case StatusCode.QUERY_FAILED:
                    return "查询失败\n" + data.msg;

                case StatusCode.PARAMETER_ERROR:
                    return data.msg;

                case StatusCode.CONNECT_ERROR:
                    return "网络异常，服务器连接失败";

                case StatusCode.PARSE_ERROR:
                    return "解析失败";

                case StatusCode.SENSITIVE_FAILE:
                    return "注册失败,包含敏感词汇";

                default:
                    return "未知";
            }
        }

        /// <summary>
        /// Classifies result codes into two groups: the network, parse, card-upgrade, purchase,
        /// query and login-invalid codes listed below give false, and every other code, including
        /// all success codes, gives true. For example UPGRADE_CARD_FAILED_MAX_LV returns false
        /// while SIGNUP_USERNAME_EXIST returns true.
        /// </summary>
        static public bool CanShieldRemove(StatusCode code)
        {
            // Starts at true so any code not named in the switch keeps the true result without a
            // default branch.
            bool res = true;

            switch (code)
            {
                case StatusCode.PARAMETER_ERROR:
                case StatusCode.UNKNOWN:
                case StatusCode.CONNECT_ERROR:
                case StatusCode.PARSE_ERROR:
                case StatusCode.UPGRADE_CARD_FAILED_CARD_NOT_EXIST:
                case StatusCode.UPGRADE_CARD_FAILED_MAX_LV:
                case StatusCode.UPGRADE_CARD_FAILED_NOT_ENOUGH_COIN:
                case StatusCode.UPGRADE_CARD_FAILED_NOT_ENOUGH_CARD:
                case StatusCode.PURCHASE_FAILED_NOT_ENOUGH_COIN:
                case StatusCode.PURCHASE_FAILED_NOT_ENOUGH_DIAMOND:
                case StatusCode.PURCHASE_FAILED_UNKNOWN:
                case StatusCode.QUERY_FAILED:
                case StatusCode.LOGIN_INVALID:

                    res = false;
                    break;
            }

            return res;
        }

        #region HeaderData

        /// <summary>
        /// Shared GET sender behind most endpoints; callers put any parameters into the url query
        /// string themselves. It raises the shield first when shield is true, then sends a request
        /// whose completion delegate always builds a ResponseData, ends the shield according to the
        /// two flags, and calls callback exactly once. Callers therefore see network loss, HTTP
        /// errors and server errors all as a code on the same ResponseData.
        /// </summary>
        private static void SendRequsetGET(ResponseCallback callback, string url, Hashtable data = null, bool shield = true, bool needEndTips = false)
        {
            Debug.Log(url);
            #region 发送请求前触发遮罩

            if (shield)
            {
                GlobalHttpUIShield.GetInstance().ShieldStart();
            }

            #endregion

            System.Uri uri = new System.Uri(url);

            HTTPRequest request = new HTTPRequest(uri, delegate(HTTPRequest req, HTTPResponse response)
            {
                ResponseData responseData;
                // A null response means no HTTP answer arrived, so a synthetic ResponseData is
                // built from a table holding only CONNECT_ERROR; the callback still runs, and
                // callers treat it like any other error code.
                if (response == null)
                {
                    Debug.LogWarning("Could not connect to server! ");
                    responseData = new ResponseData(new Hashtable {{"code", StatusCode.CONNECT_ERROR}});
                }
                else if (response.DataAsText == null)
                {
                    // With no body text the HTTP status decides the code: 401 becomes
                    // LOGIN_INVALID, 502 becomes SERVER_CLOSED, and any other status becomes
                    // PARSE_ERROR.
                    Debug.LogWarning("Could not parse JSON response! " + response.StatusCode);
                    Hashtable data1 = new Hashtable();
                    if (response.StatusCode == 401)
                    {
                        data1.Add("code", StatusCode.LOGIN_INVALID);
                    }
                    else if (response.StatusCode == 502)
                    {
                        data1.Add("code", StatusCode.SERVER_CLOSED);
                    }
                    else
                    {
                        data1.Add("code", StatusCode.PARSE_ERROR);
                    }
                    responseData = new ResponseData(data1);
                }
                else
                {
                    // With a body present the GET path still checks the status first: a 401 or 502
                    // discards the body and uses the same synthetic codes, so only other statuses
                    // have their text parsed. SendRequsetPost skips this check whenever a body
                    // exists.
                    Hashtable data1 = new Hashtable();
                    if (response.StatusCode == 401)
                    {
                        data1.Add("code", StatusCode.LOGIN_INVALID);
                        responseData = new ResponseData(data1);
                    }
                    else if (response.StatusCode == 502)
                    {
                        data1.Add("code", StatusCode.SERVER_CLOSED);
                        responseData = new ResponseData(data1);
                    }
                    else
                    {
                        // Normal path: ResponseData is built from the raw response text, and its
                        // code, msg and data are what every endpoint callback inspects.
                        responseData = new ResponseData(response.DataAsText);
                    }
                }

                #region 服务器返回时触发遮罩操作

                // Teardown depends on both flags. shield without needEndTips ends through
                // ShieldEndWithStatusCode, which is handed the response. needEndTips ends through
                // ShieldEndWithOutStatusCode whether or not shield was true. With both false the
                // overlay is neither raised nor ended by this request.
                if (shield && !needEndTips)
                {
                    GlobalHttpUIShield.GetInstance().ShieldEndWithStatusCode(responseData);
                }

                if (needEndTips)
                {
                    GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
                }

                #endregion

                // Runs for every outcome, including connection failure, and after shield teardown,
                // so callers must branch on responseData.code rather than assume success.
                callback(responseData);
            });

            // Every request sends the LoginManager token joined with a fixed suffix, passed
            // through the one-argument Utils.Encrypt and prefixed with the Basic scheme; signup
            // and login calls carry this header too, with whatever token LoginManager holds at
            // that moment.
            request.AddHeader("Authorization", "Basic " + Utils.Encrypt(LoginManager.defaultManager.Token + ":unused"));

            request.Send();
        }

        /// <summary>
        /// POST counterpart of SendRequsetGET with the same shield flags and the same once-only
        /// callback contract. A non-null data table is JSON-encoded and sent as the UTF-8 body; a
        /// null table, as Announcement passes, sends no body. Header and callback are attached
        /// before Send, which must come last.
        /// </summary>
        private static void SendRequsetPost(ResponseCallback callback, string url, Hashtable data, bool shield = true, bool needEndTips = false)
        {
            // 调试模式显示URL
            Debug.Log(url);

            #region 发送请求前触发遮罩

            if (shield)
            {
                GlobalHttpUIShield.GetInstance().ShieldStart();
            }

            #endregion

            System.Uri uri = new System.Uri(url);

            HTTPRequest request = new HTTPRequest(uri, HTTPMethods.Post);
            if (data != null)
            {
                // For encrypted endpoints data is already the {dataMode, data} envelope, so the
                // payload travels as JSON inside an encrypted string inside another JSON object.
                request.RawData = System.Text.Encoding.UTF8.GetBytes(JSON.JsonEncode(data));
            }
            request.AddHeader("Authorization", "Basic " + Utils.Encrypt(LoginManager.defaultManager.Token + ":unused"));


            request.Callback = delegate(HTTPRequest req, HTTPResponse response)
            {
                ResponseData responseData;
                if (response == null)
                {
                    Debug.LogWarning("Could not connect to server! ");
                    responseData = new ResponseData(new Hashtable {{"code", StatusCode.CONNECT_ERROR}});
                }
                else if (response.DataAsText == null)
                {
                    // Same status mapping as the GET sender when no text arrives: 401 gives
                    // LOGIN_INVALID, 502 gives SERVER_CLOSED, anything else PARSE_ERROR.
                    Debug.LogWarning("Could not parse JSON response! " + response.StatusCode);

                    Hashtable data1 = new Hashtable();
                    if (response.StatusCode == 401)
                    {
                        data1.Add("code", StatusCode.LOGIN_INVALID);
                    }
                    else if (response.StatusCode == 502)
                    {
                        data1.Add("code", StatusCode.SERVER_CLOSED);
                    }
                    else
                    {
                        data1.Add("code", StatusCode.PARSE_ERROR);
                    }

                    responseData = new ResponseData(data1);
                }
                else
                {
                    // Unlike SendRequsetGET, any body is parsed regardless of HTTP status, so a
                    // 401 or 502 that carries text yields whatever code that text holds.
                    responseData = new ResponseData(response.DataAsText);
                }

                #region 服务器返回时触发遮罩操作

                if (shield && !needEndTips)
                {
                    GlobalHttpUIShield.GetInstance().ShieldEndWithStatusCode(responseData);
                }

                if (needEndTips)
                {
                    GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
                }

                #endregion

                callback(responseData);
            };

            request.Send();
        }

        #endregion HeaderData

        #region 登录注册

        /// <summary>
        /// Runs the first-load requests once. While isLoad is false it starts a friends fetch,
        /// whose result is not used here, and an announcement check. Only the announcement reply
        /// decides the answer, which becomes true when its code is 504 or 505. The two requests run
        /// independently, so callback may fire before the friends list returns.
        /// </summary>
        public static void LoadGameData(Action<bool> callback)
        {
            if (isLoad)
            {
                callback(isLoad);
                return;
            }

            // The friends request is passed false as its second argument and an empty handler; any
            // use of the reply happens inside FriendsManager.
            FriendsManager.defaultManager.GetFriends(r_data =>
            {
            }, false);

            Announcement(r_data =>
            {
                if (r_data.code == 504 || r_data.code == 505)
                {
                    isLoad = true;
                }
                    // callback receives isLoad even when neither code matched, so false means the
                    // announcement check finished without setting the flag, not that it was
                    // skipped.
                    callback(isLoad);
            });
        }

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="args">注册的数据包</param>
        /// <param name="callback">回调</param>
        public static void SignUp(Hashtable args, ResponseCallback callback)
        {
            // Registration payloads go through the encrypted envelope: args is JSON-encoded,
            // encrypted with the chosen mode, and wrapped together with the mode number before
            // SendRequsetPost encodes the wrapper again.
            string url = Utils.GenFullUrl("/api/player/signup");

            // RAS mode is used for the credential and payment calls in this class (signup, login,
            // password reset, tourist login, account binding, purchase verification, server
            // address); nickname, email, deck and phone calls use MD5 mode.
            int DataMode = (int)DataMode_Type.RAS;
            string data = JSON.JsonEncode(args);
            string result = Utils.Encrypt(data, DataMode);

            Hashtable resultData = new Hashtable();

            // dataMode is stored as the enum's integer value, not its name, next to the encrypted
            // string.
            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);

            HTTP.Request request = new HTTP.Request("post", url, resultData);

            SendRequsetPost(callback, url, resultData);
        }

        public static void Login(Hashtable args, ResponseCallback callback)
        {
            // Same envelope flow as SignUp; the reply goes straight to callback and nothing is
            // stored locally here.
            string url = Utils.GenFullUrl("/api/player/login");

            // 设置数据加密方式
            int DataMode = (int)DataMode_Type.RAS;

            string data = JSON.JsonEncode(args);

            //加密请求数据
            string result = Utils.Encrypt(data, DataMode);

            // 设置请求数据
            Hashtable resultData = new Hashtable();

            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);

            SendRequsetPost(callback, url, resultData);
        }


        public static void PasswordReset(Hashtable args, ResponseCallback callback)
        {
            // Reset arguments are built by the caller and sent through the RAS envelope; the reply
            // is forwarded unchanged.
            string url = Utils.GenFullUrl("/api/player/new_psw");

            // 设置数据加密方式
            int DataMode = (int)DataMode_Type.RAS;

            string data = JSON.JsonEncode(args);

            //加密请求数据
            string result = Utils.Encrypt(data, DataMode);

            // 设置请求数据
            Hashtable resultData = new Hashtable();

            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);

            SendRequsetPost(callback, url, resultData);
        }

        /// <summary>
        /// 游客登录
        /// </summary>
        /// <param name="args"></param>
        /// <param name="callback"></param>
        public static void Login4Tourist(Hashtable args, ResponseCallback callback)
        {
            // Tourist login uses the same RAS envelope with caller-supplied args and forwards the
            // reply unchanged.
            string url = Utils.GenFullUrl("/api/player/loginuuid");

            // 设置数据加密方式
            int DataMode = (int)DataMode_Type.RAS;

            string data = JSON.JsonEncode(args);

            //加密请求数据
            string result = Utils.Encrypt(data, DataMode);

            // 设置请求数据
            Hashtable resultData = new Hashtable();

            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);

            SendRequsetPost(callback, url, resultData);
        }

        /// <summary>
        /// 修改玩家昵称
        /// </summary>
        /// <param name="newNickName"></param>
        /// <param name="callback"></param>
        public static void ModifyNickName(string newNickName, ResponseCallback callback)
        {
            // Sends a one-key nickname table in MD5 mode. needEndTips is true, so the shield ends
            // without the status-code path and the caller is left to report the outcome.
            string url = Utils.GenFullUrl("/api/player/nickname");

            int DataMode = (int)DataMode_Type.MD5;

            Hashtable dic = new Hashtable();
            dic.Add("nickname", newNickName);

            string data = JSON.JsonEncode(dic);
            string result = Utils.Encrypt(data, DataMode);

            Hashtable resultData = new Hashtable();

            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);

            SendRequsetPost(r_data =>
            {
                // 如果更新成功
                if (r_data.code == (int)StatusCode.NICKNAME_SUCCESS)
                {
                    // The local nickname is taken from the argument, not from the reply, and
                    // changes only on NICKNAME_SUCCESS; on any other code the old value stays.
                    GamePlayData.GetInstance().SetPlayerNickname(newNickName);

                    Debug.Log("修改成功");
                }

                callback(r_data);
            }, url, resultData, true, true);
        }

        /// <summary>
        /// 绑定邮箱
        /// </summary>
        /// <param name="email"></param>
        /// <param name="callback"></param>
        public static void BindingEmail(string email, ResponseCallback callback)
        {
            // Sends the address in MD5 mode with the default shield; no local state changes here,
            // and the verified flag is updated only by QueryEmailIsValid and GetPlayerGameInfo.
            string url = Utils.GenFullUrl("/api/player/binding_email");

            int DataMode = (int)DataMode_Type.MD5;

            Hashtable dic = new Hashtable();
            dic.Add("email", email);

            string data = JSON.JsonEncode(dic);
            string result = Utils.Encrypt(data, DataMode);

            Hashtable resultData = new Hashtable();

            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);

            SendRequsetPost(r_data =>
            {
                callback(r_data);
            }, url, resultData, true);
        }

        /// <summary>
        /// 查询邮箱是否验证
        /// </summary>
        /// <param name="callback"></param>
        public static void QueryEmailIsValid(ResponseCallback callback)
        {
            // On QUERY_SUCCESS, email_is_valid equal to 1 sets the local flag true and any other
            // integer sets it false; the value must arrive as a boxed int for the cast to succeed.
            string url = Utils.GenFullUrl("/api/player/email_is_valid");

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.QUERY_SUCCESS)
                {
                    int valid = (int) r_data.data["email_is_valid"];

                    if (valid == 1)
                    {
                        Debug.Log("邮箱已验证");
                        GamePlayData.GetInstance().SetPlayerBindingEmail(true);
                    }
                    else
                    {
                        Debug.Log("邮箱未验证");
                        GamePlayData.GetInstance().SetPlayerBindingEmail(false);
                    }
                }

                callback(r_data);
            }, url);
        }

        #endregion

        #region 卡牌相关

        public static void QueryCards(ResponseCallback callback)
        {
            // Loads the nine deck lists and the owned-card data. Deck keys are deck_race_slot with
            // race 1 Science, 2 Fear, 3 Nature and slots 1 to 3 mapped to CardIndexType One to
            // Three. Each value is a string that KFConvert.ToIList turns into a list.
            string url = Utils.GenFullUrl("/api/player/gamedata/cards");

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.QUERY_SUCCESS)
                {
                    string deck11 = (string) r_data.data["deck_1_1"];
                    string deck12 = (string)r_data.data["deck_1_2"];
                    string deck13 = (string)r_data.data["deck_1_3"];
                    string deck21 = (string)r_data.data["deck_2_1"];
                    string deck22 = (string)r_data.data["deck_2_2"];
                    string deck23 = (string)r_data.data["deck_2_3"];
                    string deck31 = (string)r_data.data["deck_3_1"];
                    string deck32 = (string)r_data.data["deck_3_2"];
                    string deck33 = (string)r_data.data["deck_3_3"];

                    string cards = (string) r_data.data["cards"];
                    // 网络0-2存储，运行时候1-3预览
                    int index_1 = (int)r_data.data["def_sel_deck_1_index"] + 1;
                    // Worked example: a stored index of 0 becomes 1, and 2 becomes 3; an
                    // out-of-range 5 becomes 6 and the clamp below brings it back to 3, while -1
                    // becomes 0 and is raised to 1.
                    int index_2 = (int)r_data.data["def_sel_deck_2_index"] + 1;
                    int index_3 = (int)r_data.data["def_sel_deck_3_index"] + 1;

                    // 保险起见，靠服务器处理
                    index_1 = Mathf.Clamp(index_1, 1, 3);
                    index_2 = Mathf.Clamp(index_2, 1, 3);
                    index_3 = Mathf.Clamp(index_3, 1, 3);

                    // Deck lists here use slots 1 to 3 in their keys, while SetDefaultdeck builds
                    // its key with slot 0 to 2.
                    GamePlayData.GetInstance().SetPlayerCardEquipIDList(CardRaceType.Science, CardIndexType.One,
                        KFConvert.ToIList(deck11));
                    GamePlayData.GetInstance().SetPlayerCardEquipIDList(CardRaceType.Science, CardIndexType.Two,
                        KFConvert.ToIList(deck12));
                    GamePlayData.GetInstance().SetPlayerCardEquipIDList(CardRaceType.Science, CardIndexType.Three,
                        KFConvert.ToIList(deck13));

                    GamePlayData.GetInstance().SetPlayerCardEquipIDList(CardRaceType.Fear, CardIndexType.One,
                        KFConvert.ToIList(deck21));
                    GamePlayData.GetInstance().SetPlayerCardEquipIDList(CardRaceType.Fear, CardIndexType.Two,
                        KFConvert.ToIList(deck22));
                    GamePlayData.GetInstance().SetPlayerCardEquipIDList(CardRaceType.Fear, CardIndexType.Three,
                        KFConvert.ToIList(deck23));

                    GamePlayData.GetInstance().SetPlayerCardEquipIDList(CardRaceType.Nature, CardIndexType.One,
                        KFConvert.ToIList(deck31));
                    GamePlayData.GetInstance().SetPlayerCardEquipIDList(CardRaceType.Nature, CardIndexType.Two,
                        KFConvert.ToIList(deck32));
                    GamePlayData.GetInstance().SetPlayerCardEquipIDList(CardRaceType.Nature, CardIndexType.Three,
                        KFConvert.ToIList(deck33));

                    GamePlayData.GetInstance().SetPlayerCardHaveData(cards); // 拥有卡牌

                    GamePlayData.GetInstance().SetPlayerCardEquipIndex(CardRaceType.Science, (CardIndexType)index_1);
                    GamePlayData.GetInstance().SetPlayerCardEquipIndex(CardRaceType.Fear, (CardIndexType)index_2);
                    GamePlayData.GetInstance().SetPlayerCardEquipIndex(CardRaceType.Nature, (CardIndexType)index_3);

                }
                
                // callback runs for every code; on failure no local deck or card data changes.
                callback(r_data);
            }, url);
        }

        public static void UpdateDeck(Hashtable args, ResponseCallback callback)
        {
            // Sends caller-built deck args in MD5 mode and leaves local deck state untouched;
            // local decks change only if the caller updates GamePlayData itself or runs QueryCards
            // again.
            string url = Utils.GenFullUrl("/api/player/gamedata/update_deck");

            int DataMode = (int)DataMode_Type.MD5;
            string data = JSON.JsonEncode(args);
            string result = Utils.Encrypt(data, DataMode);

            Hashtable resultData = new Hashtable();

            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);

            SendRequsetPost(callback, url, resultData);
        }

        public static void UpgradeCard(int cardID, ResponseCallback callback, Action upSuccessCallBack)
        {
            // The card id travels in the query string. On UPGRADE_CARD_SUCCESS the server's card
            // id, count, level and coin total replace the local values, so the client never
            // computes the cost. upSuccessCallBack is optional and runs before callback, which is
            // required.
            string url = Utils.GenFullUrl("/api/player/gamedata/upgrade_card?cardID=" + cardID);
            Debug.Log(url);

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.UPGRADE_CARD_SUCCESS)
                {
                    int cidx = (int)r_data.data["cardID"];
                    int nv = (int)r_data.data["cardNum"];
                    int rv = (int)r_data.data["cardLevel"];
                    int cn = (int)r_data.data["coin"];

                    GamePlayData.GetInstance().SetPlayerCoin(cn);

                    GamePlayData.GetInstance().SetPlayerCardData(cidx, rv, nv);

                    if (upSuccessCallBack != null)
                    {
                        upSuccessCallBack();
                    }
                }

                callback(r_data);
            }, url);
        }

        public static void SetDefaultdeck(CardRaceType crt, CardIndexType cit, ResponseCallback callback)
        {
            // The server key uses the race's integer value and a zero-based slot: a race cast to 2
            // with cit cast to 3 gives deck_2_2. The local selected index changes only on
            // QUERY_SUCCESS and keeps the one-based cit.
            string deckKey = "deck_" + (int) crt + "_" + ((int) cit - 1);
            string url = Utils.GenFullUrl("/api/player/gamedata/default_deck?deckKey=" + deckKey);
            Debug.Log(url + "______" + cit);
            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.QUERY_SUCCESS)
                {
                    GamePlayData.GetInstance().SetPlayerCardEquipIndex(crt, cit);
                }
                callback(r_data);
            }, url);
        }
        #endregion

        #region 游戏数据

        /// <summary>
        /// Copies the whole player profile from short server keys into GamePlayData on
        /// QUERY_SUCCESS. Every key is read with a direct cast, so each must be present with the
        /// exact boxed type (int, string or bool). A missing key or a different numeric type throws
        /// inside the delegate, and the caller's callback is then not reached.
        /// </summary>
        public static void GetPlayerGameInfo(ResponseCallback callback)
        {
            string url = Utils.GenFullUrl("/api/player/gamedata/info");

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.QUERY_SUCCESS)
                {
                    GamePlayData.GetInstance().SetPlayerID((int) r_data.data["id"]);
                    GamePlayData.GetInstance().SetPlayerNickname((string) r_data.data["nn"]);
                    GamePlayData.GetInstance().SetPlayerLevel((int) r_data.data["pl"]);
                    GamePlayData.GetInstance().SetPlayerLevelExp((int) r_data.data["pe"]);
                    GamePlayData.GetInstance().SetPlayerLevelExpFull((int) r_data.data["pme"]);
                    GamePlayData.GetInstance().SetPlayerSupply((string) r_data.data["ts"]);
                    GamePlayData.GetInstance().SetPlayerLadder((int) r_data.data["ll"]);
                    GamePlayData.GetInstance().SetPlayerLadderExp((int) r_data.data["le"]);
                    GamePlayData.GetInstance().SetPlayerLadderExpFull((int) r_data.data["lme"]);
                    GamePlayData.GetInstance().SetPlayerLadderTopRank((int) r_data.data["lr"]);
                    GamePlayData.GetInstance().SetPlayerLadderRecord((int) r_data.data["lsml"]);
                    GamePlayData.GetInstance().SetPlayerCoin((int) r_data.data["c"]);
                    GamePlayData.GetInstance().SetPlayerDiamond((int) r_data.data["d"]);
                    GamePlayData.GetInstance().SetPlayerCareerWin((int) r_data.data["cw"]);
                    GamePlayData.GetInstance().SetPlayerCareerTotal((int) r_data.data["ct"]);
                    // These three flags arrive as integers and go through Convert.ToBoolean, so
                    // any nonzero value means true; the purchase flags further down arrive as real
                    // booleans and are cast directly.
                    GamePlayData.GetInstance()
                        .SetPlayerBindingEmail(Convert.ToBoolean((int) r_data.data["ev"]));
                    GamePlayData.GetInstance()
                        .SetPlayerBindingPhone(Convert.ToBoolean((int) r_data.data["pb"]));
                    GamePlayData.GetInstance()
                        .SetPlayerBindingAccount(Convert.ToBoolean((int) r_data.data["ba"]));
                    GamePlayData.GetInstance()
                        .SetPlayerAchievementData((string) r_data.data["ach"]);
                    GamePlayData.GetInstance().SetPlayerRankInfo((string) r_data.data["lhr"]);
                    GamePlayData.GetInstance().SetPlayerFriendsLimit((int) r_data.data["frdlmt"]);
                    GamePlayData.GetInstance().SetPlayerRootAccount(Convert.ToBoolean((int) r_data.data["ia"]));
                    GamePlayData.GetInstance().SetPlayerGalaxyData((string) r_data.data["missions"]);
                    GamePlayData.GetInstance().SetPlayerEnergy((int)r_data.data["exphp"]);
                    // Energy timing takes the timestamp and exphpnt together in that order;
                    // QueryLoginIsValid and CostExploreEnergy pass the same pair from their
                    // replies.
                    GamePlayData.GetInstance().SetPlayerEnergyUnix((int)r_data.data["timestamp"], (int)r_data.data["exphpnt"]);
                    GamePlayData.GetInstance().SetGdi((int)r_data.data["gdi"]);
                    GamePlayData.GetInstance().SetPlayerGrdLv((int)r_data.data["grdLv"]);
                    GamePlayData.GetInstance().SetNoviceGuideId((int)r_data.data["gdps"]);
                    GamePlayData.GetInstance().Setis1yg((bool)r_data.data["1yg"]);
                    GamePlayData.GetInstance().Setisb1980d((bool)r_data.data["b1980d"]);
                     GamePlayData.GetInstance().Setisb300d((bool)r_data.data["b300d"]);
                  GamePlayData.GetInstance().Setisb3280d((bool)r_data.data["b3280d"]);
                   GamePlayData.GetInstance().Setisb60d((bool)r_data.data["b60d"]);
                   GamePlayData.GetInstance().Setisb6480d((bool)r_data.data["b6480d"]);
                   GamePlayData.GetInstance().Setisb980d((bool)r_data.data["b980d"]);
                   GamePlayData.GetInstance().SetPhoton_c((string)r_data.data["photon_c"]);

                }

                callback(r_data);
            }, url);
        }

        public static void GetFriendGameInfo(int id, ResponseCallback callback)
        {
            // Looks up another player by numeric id and forwards the reply untouched; nothing is
            // cached or stored.
            string url = Utils.GenFullUrl("/api/player/base_info?pid=" + id);

            SendRequsetGET(r_data =>
            {
                callback(r_data);
            }, url);
        }

        public static void ServerDataVerification(ResponseCallback callback)
        {
            // m5d检验
            string dbMD5 = Md5CRC.Md5HashCode(GameDataBase.DBFile());
            // Both hashes come from Md5CRC over the local game database and map archive files and
            // are sent as query values. shield is false, so this check runs without the overlay,
            // and neither flag triggers a shield call on return.
            string mapMD5 = Md5CRC.Md5HashCode(GameDataBase.MapZipFile());

            string url = Utils.GenFullUrl("/api/gameplay/md5_check?gameplaymd5=" + dbMD5 + "&mapmd5=" + mapMD5);

            SendRequsetGET(r_data =>
            {
                callback(r_data);

            }, url, null, false);

        }
        #endregion

        #region 扩展功能

        public static void BindAccount(string username, string password, ResponseCallback callback)
        {
            // Binds the current account to a username and password sent in RAS mode with the
            // default shield.
            string url = Utils.GenFullUrl("/api/player/bind_account");

            int DataMode = (int)DataMode_Type.RAS;

            Hashtable dic = new Hashtable();
            dic.Add("username", username);
            dic.Add("password", password);

            string data = JSON.JsonEncode(dic);
            string result = Utils.Encrypt(data, DataMode);

            Hashtable resultData = new Hashtable();

            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);

            SendRequsetPost(r_data =>
            {
                // 绑定成功，切换绑定账号状态
                if (r_data.code == (int)StatusCode.BIND_ACCOUNT_SUCCESS)
                {
                    // Only on BIND_ACCOUNT_SUCCESS: the account is marked bound, the tourist
                    // record is deleted, and the new credentials are stored through LoginManager.
                    GamePlayData.GetInstance().SetPlayerBindingAccount(true);

                    // 删除旧数据
                    string userName = GameArchiveData.GetInstance().GetTouristUser();
                    // The tourist name is read before SetTouristUser clears it; swapping these
                    // steps would delete the record under an empty name.
                    GameArchiveData.GetInstance().DeleateUserInfo(userName);
                    GameArchiveData.GetInstance().SetTouristUser(String.Empty);

                    // 存储新数据
                    LoginManager.defaultManager.AddLoginUser(username, password);
                }

                callback(r_data);
            }, url, resultData, true);
        }

        public static void QueryLoginIsValid(ResponseCallback callback)
        {
            string version = GameUtility.GetVersionCode();
            string Channel = GameUtility.GetPlatformChannelID();

            // Sends the client version and channel to the token check. A code of -2 is rewritten
            // to 909 before callback sees it, so callers compare against 909. Code 506 stores
            // energy from the reply, pushes the VersionLoad window and initialises it with the url
            // from data; callback still runs afterwards.
            string url = Utils.GenFullUrl("/api/player/token_version_is_valid?v=" + version + "&c=" + Channel);

            SendRequsetGET(r_data =>
            {
                if (r_data.code == -2)
                {
                    Debug.Log("登陆失效___"+(StatusCode)r_data.code);
                    r_data.code = 909;
                }
                else if (r_data.code == 506)
                {
                    // dic is the same table as r_data.data; its url entry must be a string for the
                    // cast below.
                    Hashtable dic = r_data.data;
                    GamePlayData.GetInstance().SetPlayerEnergy((int)r_data.data["exphp"]);
                    GamePlayData.GetInstance().SetPlayerEnergyUnix((int)r_data.data["timestamp"], (int)r_data.data["exphpnt"]);

                    // 跳转到版本更新页面
                    UIMainController.GetInstance().Push(UIType.VersionLoad);
                    VersionLoad versionLoad =
                        UIWindowManager.GetInstance().GetWindow(UIType.VersionLoad).GetComponent<VersionLoad>();
                    versionLoad.Init((string)dic["url"]);
                }

                callback(r_data);
            }, url);
        }

        /// <summary>
        /// 绑定手机时查询该手机是否已经被绑定
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="callback"></param>
        public static void CanBindingPhone(string phone, ResponseCallback callback)
        {
            // Asks whether a phone is already bound, in MD5 mode. PHONE_IS_BINDING sets the local
            // flag true, PHONE_UNBINDING sets it false, and any other code leaves it unchanged.
            string url = Utils.GenFullUrl("/api/player/can_binding_phone");

            int DataMode = (int)DataMode_Type.MD5;

            Hashtable dic = new Hashtable();
            dic.Add("phone", phone);

            string data = JSON.JsonEncode(dic);
            string result = Utils.Encrypt(data, DataMode);

            Hashtable resultData = new Hashtable();

            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);

            SendRequsetPost(r_data =>
            {
                if (r_data.code == (int)StatusCode.PHONE_IS_BINDING)
                {
                    Debug.Log("手机已绑定");
                    GamePlayData.GetInstance().SetPlayerBindingPhone(true);
                }
                else if (r_data.code == (int)StatusCode.PHONE_UNBINDING)
                {
                    Debug.Log("手机未绑定");
                    GamePlayData.GetInstance().SetPlayerBindingPhone(false);
                }
                
                callback(r_data);
            }, url, resultData);
        }

        /// <summary>
        /// 绑定手机
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="callback"></param>
        public static void BindingPhone(string phone, ResponseCallback callback)
        {
            // Binding success is signalled here by QUERY_SUCCESS rather than a bind-specific code,
            // and only then does the local phone flag become true; other codes leave it unchanged.
            string url = Utils.GenFullUrl("/api/player/binding_phone");

            int DataMode = (int)DataMode_Type.MD5;

            Hashtable dic = new Hashtable();
            dic.Add("phone", phone);

            string data = JSON.JsonEncode(dic);
            string result = Utils.Encrypt(data, DataMode);

            Hashtable resultData = new Hashtable();

            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);

            SendRequsetPost(r_data =>
            {
                // 检测如果成功修改状态
                if (r_data.code == (int)StatusCode.QUERY_SUCCESS)
                {
                    Debug.Log("手机已绑定");
                    GamePlayData.GetInstance().SetPlayerBindingPhone(true);
                }
                
                callback(r_data);
            }, url, resultData);
        }

        /// <summary>
        /// 购买宝箱
        /// </summary>
        /// <param name="type"></param>
        /// <param name="callback"></param>
        public static void OpenSupply(SupplyType type, int gastep, ResponseCallback callback)
        {
            // Opens a chest of the given type with gastep in the query. On OPEN_TREASURE_SUCCESS
            // one unit of that supply is subtracted locally, then every card in cards.nor and
            // cards.ext is added to the owned count. Keys must be numeric strings and values boxed
            // ints. Example: nor {"5":2} and ext {"5":1} add 3 copies of card 5 in two calls.
            string url = Utils.GenFullUrl("/api/player/gamedata/open_treasure?type=" + (int)type + "&gastep=" + gastep);

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.OPEN_TREASURE_SUCCESS)
                {
                    // 扣掉商品卖出份额
                    GamePlayData.GetInstance().SubPlayerSupply(type, 1);
                    Hashtable cards = (Hashtable) r_data.data["cards"];
                    // 奖励马上获得
                    Hashtable nor = (Hashtable) cards["nor"];
                    foreach (DictionaryEntry entry in nor)
                    {
                        Debug.Log(string.Format("获得nor卡：[{0}] {1}张", (string)entry.Key, (int)entry.Value));
                        GamePlayData.GetInstance().AddPlayerCardNum(int.Parse((string)entry.Key), (int)entry.Value);
                    }
                    Hashtable ext = (Hashtable) cards["ext"];
                    foreach (DictionaryEntry entry in ext)
                    {
                        Debug.Log(string.Format("获得ext卡：[{0}] {1}张", (string)entry.Key, (int)entry.Value));
                        GamePlayData.GetInstance().AddPlayerCardNum(int.Parse((string)entry.Key), (int)entry.Value);
                    }
                }

                callback(r_data);
            }, url);
        }

        /// <summary>
        /// 购买商店物品记录
        /// </summary>
        /// <param name="type"></param>
        /// <param name="coincallback">cions不足</param>
        /// <param name="diamionBack">钻石不足</param>
        public static void BuySupplyType(SupplyType type, ResponseCallback coincallback, ResponseCallback diamionBack, bool shield)
        {
            // Buys a chest. On BUY_TREASURE_SUCCESS the server's treasure string and coin and
            // diamond totals replace the local ones, a shop-success event fires, and analytics
            // record it. PURCHASE_FAILED_NOT_ENOUGH_COIN goes to coincallback and
            // PURCHASE_FAILED_NOT_ENOUGH_DIAMOND to diamionBack; success and every other code
            // invoke neither callback.
            string url = Utils.GenFullUrl("/api/player/buy_treasure?type=" + (int)type);

            SendRequsetGET(r_data =>
            {

                if (r_data.code == (int)StatusCode.BUY_TREASURE_SUCCESS)
                {
                    Hashtable r_data_Data = r_data.data;
                  // Balances are captured before being overwritten so the change can be measured
                  // for analytics.
                  int olC=  GamePlayData.GetInstance().GetPlayerCoin();
                  int oldD = GamePlayData.GetInstance().GetPlayerDiamond();
                 

                    // treasures arrives as a single string, like ts in GetPlayerGameInfo, and is
                    // handed to SetPlayerSupply whole.
                    GamePlayData.GetInstance().SetPlayerSupply((string)r_data_Data["treasures"]);
                    GamePlayData.GetInstance().SetPlayerCoin((int)r_data_Data["coin"]);
                    GamePlayData.GetInstance().SetPlayerDiamond((int)r_data_Data["diamond"]);
                   

                    string currencyType = string.Empty;

                    int currencyNum = 0;

                    // Only a rise is recorded: diamonds going from 100 to 150 report Diamond with
                    // 50. Diamonds are checked first, so a rise in both reports only diamonds, and
                    // if neither rises the type stays empty and the amount 0.
                    if (GamePlayData.GetInstance().GetPlayerDiamond() - oldD > 0)
                    {
                        currencyType = "Diamond";

                        currencyNum = GamePlayData.GetInstance().GetPlayerDiamond() - oldD;
                    }                   
                    else if (GamePlayData.GetInstance().GetPlayerCoin() - olC > 0)
                    {
                        currencyType = "coin";

                        currencyNum = GamePlayData.GetInstance().GetPlayerCoin() - olC;

                    }

                    //购买成功，发出事件
                    EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_shopbuy_success");

                    // type.ToString() gives the enum member name, used as both item id and item
                    // name.
                    DataAnalysisHelper.buyProp(type.ToString(), type.ToString(), 1, currencyNum, currencyType, string.Empty);
                }
                else if (r_data.code == (int)StatusCode.PURCHASE_FAILED_NOT_ENOUGH_COIN)
                {
                    coincallback(r_data);
                }
                else if (r_data.code == (int)StatusCode.PURCHASE_FAILED_NOT_ENOUGH_DIAMOND)
                {
                    diamionBack(r_data);
                }

            }, url, null, shield);
        }

        /// <summary>
        /// 购买金币
        /// </summary>
        /// <param name="diamonds"></param>
        /// <param name="coin"></param>
        /// <param name="diamondCallback"></param>
        public static void BuyCoin(int diamonds, int coin, ResponseCallback diamondCallback, bool shield)
        {
            // Converts diamonds to coin; the url carries only the diamond amount. On
            // BUY_COIN_SUCCESS local totals are adjusted by the caller's own numbers rather than
            // read from the reply. Example: with 1000 coin and 200 diamonds, BuyCoin(50, 500, ...)
            // leaves 1500 coin and 150 diamonds. Only the not-enough-diamond code reaches
            // diamondCallback, and no callback runs on success.
            string url = Utils.GenFullUrl("/api/player/buy_coin?d=" + diamonds);

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.BUY_COIN_SUCCESS)
                {
                    GamePlayData.GetInstance().SetPlayerCoin(GamePlayData.GetInstance().GetPlayerCoin() + coin);
                    GamePlayData.GetInstance().SetPlayerDiamond(GamePlayData.GetInstance().GetPlayerDiamond() - diamonds);

                    //购买成功，发出事件
                    EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_shopbuy_success");

                    // Analytics log the purchase with diamonds as the spent amount.
                    DataAnalysisHelper.buyProp("金币" + coin, "金币", 1, diamonds, "diamond", string.Empty);
                
                }
                else if (r_data.code == (int)StatusCode.PURCHASE_FAILED_NOT_ENOUGH_DIAMOND)
                {
                    diamondCallback(r_data);
                }
            }, url, null, shield);
        }

        /// <summary>
        /// 购买宝箱时间到了优惠购买场景
        /// </summary>
        /// <param name="type"></param>
        /// <param name="successcallback"></param>
        /// <param name="diamionBack"></param>
        public static void BuySupplyStrType(SupplyType type, ResponseCallback successcallback, ResponseCallback diamionBack, bool shield)
        {
            // Same as BuySupplyType but with discount=1 in the query. It calls successcallback on
            // success and has no coin-shortage branch, so only PURCHASE_FAILED_NOT_ENOUGH_DIAMOND
            // reaches diamionBack and every other failure code goes unanswered.
            string url = Utils.GenFullUrl("/api/player/buy_treasure?type=" + (int)type + "&discount=1");

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.BUY_TREASURE_SUCCESS)
                {
                    Hashtable r_data_Data = r_data.data;
                    int olC = GamePlayData.GetInstance().GetPlayerCoin();
                    int oldD = GamePlayData.GetInstance().GetPlayerDiamond();


                    GamePlayData.GetInstance().SetPlayerSupply((string)r_data_Data["treasures"]);
                    GamePlayData.GetInstance().SetPlayerCoin((int)r_data_Data["coin"]);
                    GamePlayData.GetInstance().SetPlayerDiamond((int)r_data_Data["diamond"]);
                    


                    string currencyType = string.Empty;

                    int currencyNum = 0;

                    if (GamePlayData.GetInstance().GetPlayerDiamond() - oldD > 0)
                    {
                        currencyType = "Diamond";

                        currencyNum = GamePlayData.GetInstance().GetPlayerDiamond() - oldD;
                    }
                    else if (GamePlayData.GetInstance().GetPlayerCoin() - olC > 0)
                    {
                        currencyType = "coin";

                        currencyNum = GamePlayData.GetInstance().GetPlayerCoin() - olC;

                    }

                    //购买成功，发出事件
                    EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_shopbuy_success");
                    // successcallback runs after the shop event and before analytics, so listeners
                    // of both see the balances already replaced.
                    successcallback(r_data);

                    DataAnalysisHelper.buyProp(type.ToString(), type.ToString() + "强化商城", 1, currencyNum, currencyType, "强化商城");
              
                }
                else if (r_data.code == (int)StatusCode.PURCHASE_FAILED_NOT_ENOUGH_DIAMOND)
                {
                    diamionBack(r_data);
                }
            }, url, null, shield);
        }

        #endregion

        #region 公告
        /// <summary>
        /// 服务器公告
        /// </summary>
        /// <param name="callback"></param>
        public static void Announcement(ResponseCallback callback)
        {
            // Sends the stored announcement version and the district as query values in a
            // body-less POST.
            int version = GameArchiveData.GetInstance().GetAnnouncementVersion();
            int district = GamePlayData.GetInstance().GetAnnouncementDistrict();

            //获取公告版本号
            string url = Utils.GenFullUrl("/api/announcement/check" + "?v="+version + "&d="+district);

            SendRequsetPost(r_data =>
            {
                // On POST_ANNOUNCEMENT_SUCCESS an update is marked, the r string is saved, and the
                // new v replaces the stored version, so the next check sends that newer number.
                // callback always runs, which LoadGameData depends on to answer.
                if (r_data.code == (int)StatusCode.POST_ANNOUNCEMENT_SUCCESS)
                {
                    Hashtable data = r_data.data;
                    GamePlayData.GetInstance().SetUpdateVersion(true);
                    //控制红点显示隐藏
                    GameArchiveData.GetInstance().SetAnnouncement((string)data["r"]);

                    //设置新版本号
                    GameArchiveData.GetInstance().SetAnnouncementVersion((int)data["v"]);
                }
                callback(r_data);
            }, url, null);
        }
        #endregion

        #region 渠道相关
        public static void VersionCheck(ResponseCallback callback, bool shieldEnable = true)
        {
            //版本
            string Version = GameUtility.GetVersionCode();

            //渠道
            string Channel = GameUtility.GetPlatformChannelID();
            

            // Sends version and channel and forwards the reply unchanged; shieldEnable lets
            // callers run this check without the overlay.
            string url = Utils.GenFullUrl("/api/client/version/check?v=" + Version + "&c=" + Channel);

            SendRequsetGET(r_data =>
            {
               
                callback(r_data);

            }, url, null, shieldEnable);
        }
        #endregion


        #region 成就系统

        public static void AchievementItemUpdate(ResponseCallback callback)
        {
            // On GETPLAYERSTATE_SUCCESS the achievement string from key a replaces the local one;
            // GetPlayerGameInfo loads the same data from key ach.
            string url = Utils.GenFullUrl("/api/player/achievements/");

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.GETPLAYERSTATE_SUCCESS)
                {
                    // 更新成就项
                    GamePlayData.GetInstance().SetPlayerAchievementData((string)r_data.data["a"]);
                }
                callback(r_data);
            }, url);
        }

        public static void AchievementItemComplete(AchievementItemType type, ResponseCallback callback)
        {
            #region 分析统计请求成就

            // Claims an achievement by its enum value. On success the level for type t and the
            // diamond total d come from the server, and the diamond total replaces the local one
            // rather than adding to it.
            string url = Utils.GenFullUrl("/api/achievement/finish?t=" + (int)type);

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.ACHIEVEMENTITEMCOMPLATE_SUCCESS)
                {
                    // 更新成就项数据
                    Hashtable data = r_data.data;
                    GamePlayData.GetInstance().SetAchievementItemLevel((AchievementItemType)((int)data["t"]), (int)data["l"]);
                    GamePlayData.GetInstance().SetPlayerDiamond((int)data["d"]);
                }
                callback(r_data);
            }, url);
            #endregion
        }

        #endregion

        #region 好友系统

        public static void GetFriends(ResponseCallback callback, bool shieldEnable)
        {
             // Pass-through for the friends list with a caller-controlled shield; no local state
             // is touched.
             string url = Utils.GenFullUrl("/api/player/friendslist");

             SendRequsetGET(r_data =>
             {
                 callback(r_data);
             }, url, null, shieldEnable);
        }

        public static void LookingForFriend(string name, ResponseCallback callback)
        {
            // The nickname goes into the query as given; a found player's id is only logged here
            // and the reply is forwarded.
            string url = Utils.GenFullUrl("/api/player/search?nn=" + name);

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.QUERY_FRIEND_SUCCESS)
                {
                    Debug.Log(r_data.data["id"]);
                }

                callback(r_data);
            }, url);
        }

        #endregion

        #region 星系地图

        public static void ReloadGalaxyData(List<int> mission_ids, ResponseCallback callback)
        {
            // Builds a bracketed, comma-separated id list for the query: 3, 7 and 12 become
            // "[3,7,12]" and an empty list becomes "[]". The comma is skipped only after the last
            // element. On success the mission string from the reply replaces the local galaxy
            // data.
            string arr = "[";

            for (int i = 0; i < mission_ids.Count; i++)
            {
                arr += mission_ids[i].ToString();
                if (i != mission_ids.Count - 1)
                {
                    arr += ",";
                }
            }
            arr += "]";

            string url = Utils.GenFullUrl("/api/player/displace_mission?ids=" + arr);

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.RELOAD_GALAXY_DATA_SUCCESS)
                {
                    // 存数据
                    GamePlayData.GetInstance().SetPlayerGalaxyData((string)r_data.data["missions"]);
                }

                callback(r_data);
            }, url);
        }

        #endregion

        #region 消耗探索体力
        /// <summary>
        /// 消耗探索体力
        /// </summary>
        /// <param name="callback"></param>
        public static void CostExploreEnergy(ResponseCallback callback)
        {
            // Spends one unit of exploration energy on the server. On success energy, its timing
            // pair, missions, expcd and diamonds all come from the reply, so the client never
            // decrements anything itself.
            string url = Utils.GenFullUrl("/api/player/consume_exp_mode_one_hp");

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.CONSUME_ENERGY_SUCCESS)
                {
                    // 更新数据
                    GamePlayData.GetInstance().SetPlayerEnergy((int)r_data.data["exphp"]);
                    GamePlayData.GetInstance().SetPlayerEnergyUnix((int)r_data.data["timestamp"], (int)r_data.data["exphpnt"]);
                    GamePlayData.GetInstance().SetPlayerGalaxyData((string) r_data.data["missions"]);
                    GamePlayData.GetInstance().SetPlayerExpcd((int)r_data.data["expcd"]);
                    GamePlayData.GetInstance().SetPlayerDiamond((int) r_data.data["diamonds"]);
                    Debug.Log((int)r_data.data["expcd"] + "(int)r_data.data [\"expcd\"]");
                }

                callback(r_data);
            }, url);
        }

        #endregion



        #region 验证钻石购买
        public static void buyCoin()
        {
            // Pops the current window, then starts the store purchase that matches buyDiamNum. The
            // delegate given to buyProduct pushes a Tip window whose message includes buyDiamNum
            // and whose action is buySuccess. Any amount not listed only pops the window.
            UIMainController.GetInstance().Pop();

            switch (buyDiamNum)
            {
                case 60:
                    {
                        IOSNativeManager.buyProduct("iap.dallero.game.kf.60d", delegate()
                        {
                            UIMainController.GetInstance().Push(UIType.Tip);
                            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买" + buyDiamNum + "钻石成功", true, buySuccess);

                        });
                    }
                    break;
                case 300:
                    {
                        IOSNativeManager.buyProduct("iap.dallero.game.kf.300d", delegate()
                        {
                            UIMainController.GetInstance().Push(UIType.Tip);
                            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买" + buyDiamNum + "钻石成功", true, buySuccess);

                        });
                    }
                    break;
                case 980:
                    {
                        IOSNativeManager.buyProduct("iap.dallero.game.kf.980d", delegate()
                        {
                            UIMainController.GetInstance().Push(UIType.Tip);
                            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买" + buyDiamNum + "钻石成功", true, buySuccess);

                        });
                    }
                    break;
                case 1980:
                    {
                        IOSNativeManager.buyProduct("iap.dallero.game.kf.1980d", delegate()
                        {
                            UIMainController.GetInstance().Push(UIType.Tip);
                            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买" + buyDiamNum + "钻石成功", true, buySuccess);

                        });
                    }
                    break;
                case 3280:
                    {
                        IOSNativeManager.buyProduct("iap.dallero.game.kf.3280d", delegate()
                        {
                            UIMainController.GetInstance().Push(UIType.Tip);
                            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买" + buyDiamNum + "钻石成功", true, buySuccess);

                        });
                    }
                    break;
                case 6480:
                    {
                        IOSNativeManager.buyProduct("iap.dallero.game.kf.6480d", delegate()
                        {
                            UIMainController.GetInstance().Push(UIType.Tip);
                            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买" + buyDiamNum + "钻石成功", true, buySuccess);

                        });
                    }
                    break;
            }
        }

        public static void buySuccess()
        {
            
              // Pops one window; buyCoin hands this method to the Tip window as its action.
              UIMainController.GetInstance().Pop();
        }
        #endregion



        #region 发送通知
        /// <summary>
        /// 作弊提示
        /// </summary>
        public static void sendCheaterDetected()
        {
            // Reports to the server with no overlay and no caller callback; the result is only
            // logged.
            string url = Utils.GenFullUrl("/api/player/detect_cheat");

            SendRequsetGET(r_data =>
            {
                Debug.Log(r_data.code + "r_data.code r_data.code ");
                if (r_data.code == (int)StatusCode.POST_CHEATER_DETECTED_SUCCESS)
                {
                   Debug.Log("sendCheaterDetected");
                }
            }, url,null,false);

        }
        #endregion
        #region 更新教程开关

        public static void UpdateGuideData(System.Action callBack = null)
        {
            // Advances tutorial progress by one step. On ARCHIVE_GUIDE_A_STEP_SUCCESS the new gdps
            // value is stored, sent to analytics, and callBack runs if given; on any other code
            // nothing changes locally and callBack never runs.
            string url = Utils.GenFullUrl("/api/player/guide/progress/achieve_a_step");

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.ARCHIVE_GUIDE_A_STEP_SUCCESS)
                {
                    Debug.Log(" 当前玩家教程进行到了：： " +  (int)r_data.data["gdps"]);
                    GamePlayData.GetInstance().SetNoviceGuideId((int)r_data.data["gdps"]);
                    DataAnalysisHelper.NoviceGuideSuccess((int)r_data.data["gdps"]);
                    if (callBack != null)
                    {
                        callBack();
                    }                
                }
            }, url);
        }
        #endregion
        #region 试用道具  UpdateBuyCardResults
        /// <summary>
        /// 更新购买道具账户
        /// </summary>
        /// <param name="callBack"></param>
        public static void UpdateBuyCardResults(int cardID, Action<bool> callBack)
        {
            // callBack receives true on BUY_CARD_SUCCESS and false on BUY_CARD_UNSUCCESS; any
            // other code logs an error and skips callBack entirely. needEndTips is true, so the
            // shield ends without the status-code path.
            string url = Utils.GenFullUrl("/api/player/buy_card_usage?cid=" + cardID);

            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.BUY_CARD_SUCCESS)
                {
                    if (callBack != null)
                        callBack(true);
                }
                else if (r_data.code == (int)StatusCode.BUY_CARD_UNSUCCESS)
                {
                    // 702钻石不足
                    if (callBack != null)
                        callBack(false);
                }
                else
                {
                    Debug.LogError("其他错误");

                }
            }, url, null, true, true);
        }

        #endregion



        #region 获取天梯排名下一名的数据
        public static void GetLadderAIInfo(ResponseCallback callBack)
        {
            // callBack runs only on QUERY_LADDER_SUCCESS; other codes end the shield and stop
            // there with no answer to the caller.
            string url = Utils.GenFullUrl("/api/player/ladder_ai_data");
            SendRequsetGET(r_data =>
            {
                if (r_data.code == (int)StatusCode.QUERY_LADDER_SUCCESS)
                {
                    callBack(r_data);

                }
            }, url, null, true, true);
        }
        #endregion
        #region ios内购验证
        /// <summary>
        /// 先向service验证凭证的正确性。
        /// 成功之后，向目标服务器上传itunes 返回的凭证
        /// 
        /// 验证
        /// </summary>
        /// <param name="receipt"></param>
        static public void iosNativeVerify(string receipt, bool isReissue = false)
        {
            // First step of the iOS purchase flow. It sends the receipt in RAS mode through its
            // own BestHTTP request, so no shield is raised or ended and there is no caller
            // callback. On SUCCEEDED it passes the returned tid to requestProp and only then
            // removes OrderReceipt from PlayerPrefs. On no response, missing text or any other
            // code it returns early and leaves that key in place.
            string url = Utils.GenFullUrl("/api/player/verify/purchase/ios");
            Debug.Log(url);

            int DataMode = (int)DataMode_Type.RAS;

            Hashtable dic = new Hashtable();
            dic.Add("receipt", receipt);
            Debug.Log(receipt);
            string data = JSON.JsonEncode(dic);
            string result = Utils.Encrypt(data, DataMode);

            Hashtable resultData = new Hashtable();

            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);


           
            System.Uri uri = new System.Uri(url);

            HTTPRequest request = new HTTPRequest(uri, HTTPMethods.Post, delegate(HTTPRequest req, HTTPResponse response)
            {
                if (response == null)
                {
                    Debug.LogWarning("Could not connect to server! ");
                    return;
                }
                else if (response.DataAsText == null)
                {
                    Debug.LogWarning("Could not parse JSON response! " + response.StatusCode);
                    return;
                }

                // Here any body is parsed regardless of HTTP status; there is no 401 or 502
                // mapping on this path.
                ResponseData responseData = new ResponseData(response.DataAsText);
                Debug.Log(responseData.msg);
                if (responseData.code == (int)StatusCode.SUCCEEDED)
                {
                    requestProp((string)responseData.data["tid"], isReissue);
                    PlayerPrefs.DeleteKey("OrderReceipt");
                    Debug.Log(responseData.data["tid"]);
                    
                }

            });

            // Header and body are set after the delegate is created but before Send, matching the
            // order the shared senders use.
            request.AddHeader("Authorization", "Basic " + Utils.Encrypt(LoginManager.defaultManager.Token + ":unused"));
            request.RawData = System.Text.Encoding.UTF8.GetBytes(JSON.JsonEncode(resultData));
            request.Send();
        }


        static public void requestProp(string tid, bool isReissue)
        {
            // Second step: asks the server to deliver the items for transaction tid. On
            // BUY_TREASURE_SUCCESS it replaces treasures, coin and diamond with server totals and
            // sets a first-purchase flag when isfp is true. It then hides the preloader, runs
            // IOSNativeManager.buyCallBack, applies card counts and records the payment.
            string url = Utils.GenFullUrl("/api/player/offer/purchase/ios");

            int DataMode = (int)DataMode_Type.RAS;

            Hashtable dic = new Hashtable();
            dic.Add("tid", tid);

            string data = JSON.JsonEncode(dic);
            string result = Utils.Encrypt(data, DataMode);

            Hashtable resultData = new Hashtable();

            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);

           
            System.Uri uri = new System.Uri(url);

            HTTPRequest request = new HTTPRequest(uri, HTTPMethods.Post, delegate(HTTPRequest req, HTTPResponse response)
            {
                if (response == null)
                {
                    Debug.LogWarning("Could not connect to server! ");
                    return;
                }
                else if (response.DataAsText == null)
                {
                    Debug.LogWarning("Could not parse JSON response! " + response.StatusCode);
                    return;
                }

                ResponseData responseData = new ResponseData(response.DataAsText);
                Debug.Log(responseData.msg);
                if (responseData.code == (int)StatusCode.BUY_TREASURE_SUCCESS)
                {

                    Hashtable r_data_Data = responseData.data;

						
                    GamePlayData.GetInstance().SetPlayerSupply((string)r_data_Data["treasures"]);
                    GamePlayData.GetInstance().SetPlayerCoin((int)r_data_Data["coin"]);
                    GamePlayData.GetInstance().SetPlayerDiamond((int)r_data_Data["diamond"]);


                    if ((bool)responseData.data["isfp"])
                    {
                        // The flag is chosen from IOSNativeManager.currentBuyKey at reply time,
                        // not from the response, so that key must still name the bought product
                        // when the reply arrives; an unmatched key sets no flag.
                        switch (IOSNativeManager.currentBuyKey)
                        { 
                            case "iap.dallero.game.kf.60d":
                                GamePlayData.GetInstance().Setisb60d(true);
                                break;
                                case "iap.dallero.game.kf.300d":
                                GamePlayData.GetInstance().Setisb300d(true);
                                break;
                                    case "iap.dallero.game.kf.980d":
                                GamePlayData.GetInstance().Setisb980d(true);
                                break;
                                    case "iap.dallero.game.kf.1980d":
                                GamePlayData.GetInstance().Setisb1980d(true);
                                break;
                                    case "iap.dallero.game.kf.3280d":
                                GamePlayData.GetInstance().Setisb3280d(true);
                                break;
                                    case "iap.dallero.game.kf.6480d":
                                GamePlayData.GetInstance().Setisb6480d(true);
                                break;
                                    case "iap.dallero.game.kf.1yuanmidsizetreasure":
                                GamePlayData.GetInstance().Setis1yg(true);
                                break;
                                
                        }
                        
                    }

                    IOSNativeUtility.HidePreloader();
                    IOSNativeManager.buyCallBack();
                    Debug.Log(responseData.data["coin"]);
                    Debug.Log(responseData.data["diamond"]);
                    Debug.Log(responseData.data["treasures"]);
                    Debug.Log(responseData.data["isfp"]);

                    if (responseData.data.ContainsKey("cards"))
                    {
                        Debug.Log(responseData.data["cards"]);
                        // cards is a JSON string whose keys are card ids and whose values are
                        // arrays; element 0 is passed to SetPlayerCardNum. Example: {"12":[4]}
                        // calls it with card 12 and 4.
                        JsonData jd = JsonMapper.ToObject((string)responseData.data["cards"]);
                        foreach (string item in jd.Keys)
                        {
                            JsonData temp = jd[item];
                            GamePlayData.GetInstance().SetPlayerCardNum(int.Parse(item), (int)temp[0]);
                        }
                    }
                    // Price and currency symbol come from the product looked up again by
                    // currentBuyKey in IOSInAppPurchaseManager.
                    DataAnalysisHelper.payment(tid, IOSNativeManager.currentBuyKey, IOSInAppPurchaseManager.Instance.GetProductById(IOSNativeManager.currentBuyKey).Price, IOSInAppPurchaseManager.Instance.GetProductById(IOSNativeManager.currentBuyKey).CurrencySymbol, "IOSNATIVI");
                }
            });

            request.AddHeader("Authorization", "Basic " + Utils.Encrypt(LoginManager.defaultManager.Token + ":unused"));
            request.RawData = System.Text.Encoding.UTF8.GetBytes(JSON.JsonEncode(resultData));
            request.Send();
        }

        #endregion
        #region android人名币验证
        public static void androidNativeVerify(string code, string channel, float price)
        {
            // Android counterpart that posts the payment code, channel and price in RAS mode and
            // applies delivery in the same delegate. It raises no shield itself but ends it on
            // every failure path; on success it ends none here and calls
            // AndroidPayClass.instance.buySuccessCallBack instead.
            string url = Utils.GenFullUrl("/api/player/offer/purchase/android/alipay");
            int DataMode = (int)DataMode_Type.RAS;
            Debug.Log(code + "code" + channel + "channel" + price + "url" + url);
            Hashtable dic = new Hashtable();
            dic.Add("code", code);
            dic.Add("channel", channel);
            dic.Add("price", price);

            string data = JSON.JsonEncode(dic);
            string result = Utils.Encrypt(data, DataMode);

            Hashtable resultData = new Hashtable();

            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);

            System.Uri uri = new System.Uri(url);

            HTTPRequest request = new HTTPRequest(uri, HTTPMethods.Post, delegate(HTTPRequest req, HTTPResponse response)
            {
                if (response == null)
                {
                    Debug.LogWarning("Could not connect to server! ");
                    GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
                    return;
                }
                else if (response.DataAsText == null)
                {
                    GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
                    Debug.LogWarning("Could not parse JSON response! " + response.StatusCode);
                    return;
                }

                ResponseData responseData = new ResponseData(response.DataAsText);
                Debug.Log(responseData.code);
                Debug.Log(responseData.msg);
                if (responseData.code == (int)StatusCode.BUY_TREASURE_SUCCESS)
                {

                    Debug.Log(responseData.data["treasures"]);
                    Debug.Log(responseData.data["coin"]);
                    Debug.Log(responseData.data["diamond"]);
                    Debug.Log(responseData.data["isfp"] + "r_data.data");
                    if ((bool)responseData.data["isfp"])
                    {
                        // The first-purchase flag is chosen by comparing
                        // AndroidPayClass.currentPayNum with the RMBMoney values; an unmatched
                        // value sets none.
                        switch (AndroidPayClass.currentPayNum)
                        {
                            case (int)AndroidPayClass.RMBMoney.RMBMoney1d:
                                GamePlayData.GetInstance().Setis1yg(true);
                                break;
                            case (int)AndroidPayClass.RMBMoney.RMBMoney60d:
                                GamePlayData.GetInstance().Setisb60d(true);
                                break;
                            case (int)AndroidPayClass.RMBMoney.RMBMoney300d:
                                GamePlayData.GetInstance().Setisb300d(true);
                                break;
                            case (int)AndroidPayClass.RMBMoney.RMBMoney980d:
                                GamePlayData.GetInstance().Setisb980d(true);
                                break;
                            case (int)AndroidPayClass.RMBMoney.RMBMoney1980d:
                                GamePlayData.GetInstance().Setisb1980d(true);
                                break;
                            case (int)AndroidPayClass.RMBMoney.RMBMoney3280d:
                                GamePlayData.GetInstance().Setisb3280d(true);
                                break;
                            case (int)AndroidPayClass.RMBMoney.RMBMoney6480d:
                                GamePlayData.GetInstance().Setisb6480d(true);
                                break;
                        }
                        
                    }
                    if (responseData.data.ContainsKey("cards"))
                    {
                        Debug.Log(responseData.data["cards"]);
                        // Same cards format as requestProp: numeric-string keys and arrays whose
                        // element 0 is passed to SetPlayerCardNum.
                        JsonData jd = JsonMapper.ToObject((string)responseData.data["cards"]);
                        foreach (string item in jd.Keys)
                        {
                            JsonData temp = jd[item];
                            GamePlayData.GetInstance().SetPlayerCardNum(int.Parse(item), (int)temp[0]);
                        }
                    }


                    // Unlike requestProp, balances are applied after the flags and card counts; in
                    // both methods all local updates finish before the success callback.
                    GamePlayData.GetInstance().SetPlayerSupply((string)responseData.data["treasures"]);
                    GamePlayData.GetInstance().SetPlayerCoin((int)responseData.data["coin"]);
                    GamePlayData.GetInstance().SetPlayerDiamond((int)responseData.data["diamond"]);

                    AndroidPayClass.instance.buySuccessCallBack();
                    // Analytics receive code as the item id, currentPayNum as the count and
                    // GetRMBMoneynumber of it as the amount.
                    DataAnalysisHelper.buyProp(code, "钻石", AndroidPayClass.currentPayNum, AndroidPayClass.GetRMBMoneynumber(AndroidPayClass.currentPayNum), "人民币", "商店买钻石");

                }
                else if (responseData.code == (int)StatusCode.ERR_VERIFY_FAILED_INVALID_CARDS)
                {
                    // ERR_VERIFY_FAILED_INVALID_CARDS and every other failure code only end the
                    // shield, with no message and no callback.
                    GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
                }
                else
                {
                    GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
                    
                }


            });

            request.AddHeader("Authorization", "Basic " + Utils.Encrypt(LoginManager.defaultManager.Token + ":unused"));
            request.RawData = System.Text.Encoding.UTF8.GetBytes(JSON.JsonEncode(resultData));
            request.Send();

      

        }
        #endregion

        #region 新的异步加载地址
        public static void getServerAddress(ResponseCallback callback)
        {
            // The only request in this class whose URL is a fixed absolute address rather than one
            // built by GenFullUrl.
            string url = "http://gateser.example:5200/api/game/server/address";



            int DataMode = (int)DataMode_Type.RAS;

            Hashtable dic = new Hashtable();
            // The payload holds the game id, a fixed channel value and the version, RAS-encrypted;
            // shield is off and the reply is forwarded unchanged.
            dic.Add("g", GameUtility.GetGameId());
            dic.Add("c", "88095");
            dic.Add("v", GameUtility.GetVersionCode());

            string data = JSON.JsonEncode(dic);
            string result = Utils.Encrypt(data, DataMode);

            Hashtable resultData = new Hashtable();

            resultData.Add("dataMode", DataMode);
            resultData.Add("data", result);
            SendRequsetPost(r_data =>
            {

                Debug.Log(r_data.code + "r_data.coder_data.code");
                callback(r_data);

            }, url, resultData, false);
        
        }

        #endregion

        #region 限时购买
        public static void getDailydeals(ResponseCallback callback)
        {
            // callback runs only on QUERY_SUCCESS; every other code is logged and goes unanswered.
            string url = Utils.GenFullUrl("/api/player/shop/dailydeals");

            SendRequsetGET(r_data =>
            {

                Debug.Log(r_data.code + "r_data.coder_data.code");
                if (r_data.code == (int)StatusCode.QUERY_SUCCESS)
                {
                    callback(r_data);

                }

            }, url, null);
        }

        public static void buyCard(ResponseCallback callback, ResponseCallback failCallBack, int cardId, int count)
        {
            // Buys count copies of card cardId. PURCHASE_SUCCESS goes to callback and every other
            // code, CONNECT_ERROR included, goes to failCallBack. needEndTips ends the shield
            // without the status-code path, and no local balances are touched here.
            string url = Utils.GenFullUrl("/api/player/buy_cards?cid=" + cardId + "&count=" + count);

            SendRequsetGET(r_data =>
            {

                Debug.Log(r_data.code + "r_data.coder_data.code");
                if (r_data.code == (int)StatusCode.PURCHASE_SUCCESS)
                {
                    callback(r_data);
                }
                else
                {
                    failCallBack(r_data);
                }

            }, url, null, true, true);

        }
#endregion
    }
}
