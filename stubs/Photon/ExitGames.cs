// Stand-in for ExitGames.Client.Photon, the Photon client library under PUN: Photon's Hashtable
// (a Dictionary whose indexer gives null for a missing key), Protocol's big-endian
// Serialize/Deserialize of short and float into a byte[] at a ref offset, PhotonPeer (its
// settings and the custom-type registry) and the ConnectionProtocol and DebugLevel enums.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte { Udp = 0, Tcp = 1 }

    public enum DebugLevel : byte { OFF = 0, ERROR = 1 }

    /// <summary>Photon's Hashtable: the indexer returns null for a missing key instead of throwing.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }
        public Hashtable(int x) : base(x) { }

        public new object this[object key]
        {
            get { TryGetValue(key, out object value); return value; }
            set { base[key] = value; }
        }

        /// <summary>As Photon's SupportClass.DictionaryToString: {(Type)key=(Type)value, ...}.</summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            foreach (KeyValuePair<object, object> kv in (Dictionary<object, object>)this)
            {
                if (sb.Length > 1) sb.Append(", ");
                sb.Append('(').Append(kv.Key.GetType().Name).Append(')').Append(kv.Key).Append('=');
                if (kv.Value == null) sb.Append("null");
                else sb.Append('(').Append(kv.Value.GetType().Name).Append(')').Append(kv.Value);
            }
            return sb.Append('}').ToString();
        }
    }

    public delegate byte[] SerializeMethod(object customObject);
    public delegate object DeserializeMethod(byte[] serializedCustomObject);

    /// <summary>Photon's binary protocol helpers: values written big-endian at targetOffset, which advances.</summary>
    public static class Protocol
    {
        public static void Serialize(short value, byte[] target, ref int targetOffset)
        {
            BinaryPrimitives.WriteInt16BigEndian(target.AsSpan(targetOffset), value);
            targetOffset += 2;
        }

        public static void Serialize(float value, byte[] target, ref int targetOffset)
        {
            BinaryPrimitives.WriteSingleBigEndian(target.AsSpan(targetOffset), value);
            targetOffset += 4;
        }

        public static void Deserialize(out short value, byte[] source, ref int offset)
        {
            value = BinaryPrimitives.ReadInt16BigEndian(source.AsSpan(offset));
            offset += 2;
        }

        public static void Deserialize(out float value, byte[] source, ref int offset)
        {
            value = BinaryPrimitives.ReadSingleBigEndian(source.AsSpan(offset));
            offset += 4;
        }
    }

    /// <summary>The connection's settings and statistics (PUN's NetworkingPeer derives from it).</summary>
    public class PhotonPeer
    {
        // The custom types registered for the wire encoding, by their code.
        internal static readonly Dictionary<byte, (Type type, SerializeMethod serialize, DeserializeMethod deserialize)> s_CustomTypes
            = new Dictionary<byte, (Type, SerializeMethod, DeserializeMethod)>();

        // Server time = local tick count + this offset, once the connection has measured it.
        internal int m_ServerTimeOffset;
        internal bool m_ServerTimeKnown;
        byte m_QuickResendAttempts;

        public ConnectionProtocol TransportProtocol { get; set; }
        public string ServerAddress { get; internal set; }
        public int SentCountAllowance { get; set; } = 5;
        public int RoundTripTime { get; internal set; }
        public int ServerTimeInMilliSeconds => m_ServerTimeKnown ? m_ServerTimeOffset + Environment.TickCount : 0;

        /// <summary>Repeats of an unacknowledged reliable command before the regular resend timing (at most 4).</summary>
        public byte QuickResendAttempts
        {
            get => m_QuickResendAttempts;
            set => m_QuickResendAttempts = Math.Min(value, (byte)4);
        }

        /// <summary>Registers a type for the wire encoding; false if the type or the code is taken.</summary>
        public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
        {
            if (s_CustomTypes.ContainsKey(code)) return false;
            foreach (var entry in s_CustomTypes.Values) if (entry.type == customType) return false;
            s_CustomTypes[code] = (customType, serializeMethod, constructor);
            return true;
        }
    }
}
