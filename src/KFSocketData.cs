/*
 * Keeps one lazily created shared instance that carries a PromiseFightData record: a serializable
 * pair of a room id string and an integer friend id, each written and read through its own setter
 * and getter.
 */
using BehaviorDesigner.Runtime.Tasks;
using System;
using UnityEngine;

public class KFSocketData
{
    [Serializable]
    public class PromiseFightData {
        private string roomId;
        private int friendId;

        public void setRoomId(string roomId) {
            this.roomId = roomId;
        }

        public string getRoomId() {
            return this.roomId;
        }

        public void setFriendId(int friendId) {
            this.friendId = friendId;
        }

        public int getFriendId() {
            return this.friendId;
        }
    }


    private static KFSocketData kFSocketData;
    private PromiseFightData promiseFightData;

    public static KFSocketData getInstance() {
        if (kFSocketData == null) {
            kFSocketData = new KFSocketData();
            // The record is made together with the singleton, so the instance from getInstance
            // always returns a non-null record.
            kFSocketData.promiseFightData = new PromiseFightData();
        }

        return kFSocketData;
    }

    public PromiseFightData getPromiseFightData() {
        return this.promiseFightData;
    }
}
