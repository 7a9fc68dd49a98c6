// Stand-in for Photon's wire encoding, shared by the PUN stand-in and the servers' stand-in: a small
// type-tagged binary form of the types the game sends (null, byte, short, int, long, float, double,
// bool, string, byte[], int[], string[], other arrays as object[], Photon's Hashtable, generic
// dictionaries, Vector2/3, Quaternion, enums as their int value, and the custom types registered
// with PhotonPeer.RegisterType). A custom type the reading side has not registered (the server)
// stays a CustomData and is written back as it came.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>A registered custom type's bytes, kept as they are where the type is not known.</summary>
    public sealed class CustomData
    {
        public readonly byte Code;
        public readonly byte[] Data;
        public CustomData(byte code, byte[] data) { Code = code; Data = data; }
    }

    public static class Codec
    {
        // The types a generic dictionary's keys and values may have, by code.
        static readonly Type[] s_Types = { typeof(object), typeof(byte), typeof(int), typeof(long), typeof(float), typeof(double), typeof(bool), typeof(string), typeof(short) };

        public static byte[] Serialize(object value)
        {
            MemoryStream ms = new MemoryStream();
            using (BinaryWriter w = new BinaryWriter(ms)) Write(w, value);
            return ms.ToArray();
        }

        public static object Deserialize(byte[] data)
        {
            using (BinaryReader r = new BinaryReader(new MemoryStream(data))) return Read(r);
        }

        /// <summary>The next whole message of a WebSocket, decoded (null once the other side closes).</summary>
        public static async Task<object[]> Receive(WebSocket ws, byte[] buffer)
        {
            MemoryStream ms = new MemoryStream();
            WebSocketReceiveResult r;
            do
            {
                r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (r.MessageType == WebSocketMessageType.Close) return null;
                ms.Write(buffer, 0, r.Count);
            } while (!r.EndOfMessage);
            return (object[])Deserialize(ms.ToArray());
        }

        static void Write(BinaryWriter w, object v)
        {
            switch (v)
            {
                case null: w.Write((byte)'*'); return;
                case byte b: w.Write((byte)'b'); w.Write(b); return;
                case short s: w.Write((byte)'k'); w.Write(s); return;
                case int i: w.Write((byte)'i'); w.Write(i); return;
                case long l: w.Write((byte)'l'); w.Write(l); return;
                case float f: w.Write((byte)'f'); w.Write(f); return;
                case double d: w.Write((byte)'d'); w.Write(d); return;
                case bool o: w.Write((byte)'o'); w.Write(o); return;
                case string s: w.Write((byte)'s'); w.Write(s); return;
                case Enum e: w.Write((byte)'i'); w.Write(Convert.ToInt32(e)); return;
                case Vector2 v2: w.Write((byte)'V'); w.Write(v2.x); w.Write(v2.y); return;
                case Vector3 v3: w.Write((byte)'W'); w.Write(v3.x); w.Write(v3.y); w.Write(v3.z); return;
                case Quaternion q: w.Write((byte)'Q'); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); return;
                case byte[] bytes: w.Write((byte)'x'); w.Write(bytes.Length); w.Write(bytes); return;
                case int[] ints: w.Write((byte)'n'); w.Write(ints.Length); foreach (int x in ints) w.Write(x); return;
                case string[] strings: w.Write((byte)'S'); w.Write(strings.Length); foreach (string x in strings) w.Write(x ?? ""); return;
                case CustomData c: w.Write((byte)'C'); w.Write(c.Code); w.Write(c.Data.Length); w.Write(c.Data); return;
                case Hashtable h:
                    w.Write((byte)'H'); w.Write(h.Count);
                    foreach (KeyValuePair<object, object> kv in (Dictionary<object, object>)h) { Write(w, kv.Key); Write(w, kv.Value); }
                    return;
                case Array a:
                    w.Write((byte)'a'); w.Write(a.Length);
                    foreach (object x in a) Write(w, x);
                    return;
            }
            Type t = v.GetType();
            foreach (var entry in PhotonPeer.s_CustomTypes)
            {
                if (entry.Value.type != t) continue;
                byte[] data = entry.Value.serialize(v);
                w.Write((byte)'C'); w.Write(entry.Key); w.Write(data.Length); w.Write(data);
                return;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                Type[] args = t.GetGenericArguments();
                w.Write((byte)'G'); w.Write((byte)Math.Max(0, Array.IndexOf(s_Types, args[0]))); w.Write((byte)Math.Max(0, Array.IndexOf(s_Types, args[1])));
                w.Write(dict.Count);
                foreach (DictionaryEntry kv in dict) { Write(w, kv.Key); Write(w, kv.Value); }
                return;
            }
            throw new ArgumentException("cannot serialize a " + t.FullName);
        }

        static object Read(BinaryReader r)
        {
            byte tag = r.ReadByte();
            switch ((char)tag)
            {
                case '*': return null;
                case 'b': return r.ReadByte();
                case 'k': return r.ReadInt16();
                case 'i': return r.ReadInt32();
                case 'l': return r.ReadInt64();
                case 'f': return r.ReadSingle();
                case 'd': return r.ReadDouble();
                case 'o': return r.ReadBoolean();
                case 's': return r.ReadString();
                case 'V': return new Vector2(r.ReadSingle(), r.ReadSingle());
                case 'W': return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case 'Q': return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case 'x': return r.ReadBytes(r.ReadInt32());
                case 'n':
                    {
                        int[] a = new int[r.ReadInt32()];
                        for (int i = 0; i < a.Length; i++) a[i] = r.ReadInt32();
                        return a;
                    }
                case 'S':
                    {
                        string[] a = new string[r.ReadInt32()];
                        for (int i = 0; i < a.Length; i++) a[i] = r.ReadString();
                        return a;
                    }
                case 'a':
                    {
                        object[] a = new object[r.ReadInt32()];
                        for (int i = 0; i < a.Length; i++) a[i] = Read(r);
                        return a;
                    }
                case 'H':
                    {
                        int n = r.ReadInt32();
                        Hashtable h = new Hashtable(n);
                        for (int i = 0; i < n; i++) { object k = Read(r); h[k] = Read(r); }
                        return h;
                    }
                case 'G':
                    {
                        Type kt = s_Types[r.ReadByte()], vt = s_Types[r.ReadByte()];
                        IDictionary d = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(kt, vt));
                        int n = r.ReadInt32();
                        for (int i = 0; i < n; i++) { object k = Read(r); d[k] = Read(r); }
                        return d;
                    }
                case 'C':
                    {
                        byte code = r.ReadByte();
                        byte[] data = r.ReadBytes(r.ReadInt32());
                        return PhotonPeer.s_CustomTypes.TryGetValue(code, out var entry) ? entry.deserialize(data) : new CustomData(code, data);
                    }
            }
            throw new InvalidDataException("unknown type tag " + tag);
        }
    }
}
