// The servers' stand-in: the game's data files. KF.db is built from data/KF.sql and Map.zip is
// zipped from data/maps/*.kfmap, both once at start into the server's work folder; their MD5s are
// what the client's files are checked against.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using Microsoft.Data.Sqlite;

namespace GameServer
{
    public sealed class GameData
    {
        public string DbFile { get; }
        public string MapZipFile { get; }
        public string DbMd5 { get; }
        public string MapMd5 { get; }
        /// <summary>Every card: id → (race, function type, unlock grade).</summary>
        public List<(int id, int race, int func, int grade)> Cards { get; } = new List<(int, int, int, int)>();
        /// <summary>What the room logic, the ladder's AI and the explore missions read: the AIs, the cards' crystal costs and the ranks' win targets.</summary>
        public GameTables Tables { get; }

        public GameData(string dataDir, string workDir)
        {
            Directory.CreateDirectory(workDir);
            DbFile = Path.Combine(workDir, "KF.db");
            MapZipFile = Path.Combine(workDir, "Map.zip");
            BuildDb(Path.Combine(dataDir, "KF.sql"));
            BuildMapZip(Path.Combine(dataDir, "maps"));
            DbMd5 = Md5(DbFile);
            MapMd5 = Md5(MapZipFile);
            Tables = new GameTables(this);
        }

        /// <summary>The rows of a read-only query on KF.db, each made by row; args are the query's parameters.</summary>
        public List<T> Query<T>(string sql, Func<SqliteDataReader, T> row, params (string name, object value)[] args)
        {
            using SqliteConnection c = new SqliteConnection("Data Source=" + DbFile + ";Mode=ReadOnly;Pooling=False");
            c.Open();
            using SqliteCommand cmd = c.CreateCommand();
            cmd.CommandText = sql;
            foreach (var (name, value) in args) cmd.Parameters.AddWithValue(name, value);
            using SqliteDataReader r = cmd.ExecuteReader();
            List<T> list = new List<T>();
            while (r.Read()) list.Add(row(r));
            return list;
        }

        void BuildDb(string script)
        {
            if (File.Exists(DbFile)) File.Delete(DbFile);
            using (SqliteConnection c = new SqliteConnection("Data Source=" + DbFile + ";Pooling=False"))
            {
                c.Open();
                using (SqliteCommand cmd = c.CreateCommand())
                {
                    cmd.CommandText = File.ReadAllText(script);
                    cmd.ExecuteNonQuery();
                }
                using (SqliteCommand cmd = c.CreateCommand())
                {
                    cmd.CommandText = "SELECT card_num, race_type, card_func_type, unlock_grade_level FROM cards ORDER BY card_num";
                    using (SqliteDataReader r = cmd.ExecuteReader())
                        while (r.Read()) Cards.Add((r.GetInt32(0), r.GetInt32(1), r.GetInt32(2), r.GetInt32(3)));
                }
            }
        }

        void BuildMapZip(string mapDir)
        {
            if (File.Exists(MapZipFile)) File.Delete(MapZipFile);
            using (ZipArchive zip = ZipFile.Open(MapZipFile, ZipArchiveMode.Create))
            {
                List<string> maps = new List<string>(Directory.GetFiles(mapDir, "*.kfmap"));
                maps.Sort(StringComparer.Ordinal);
                foreach (string map in maps)
                {
                    ZipArchiveEntry e = zip.CreateEntry(Path.GetFileName(map));
                    e.LastWriteTime = new DateTimeOffset(2016, 7, 15, 0, 0, 0, TimeSpan.Zero);
                    using (Stream s = e.Open()) s.Write(File.ReadAllBytes(map));
                }
            }
        }

        /// <summary>Lowercase hex MD5, as the client computes it.</summary>
        static string Md5(string file) => Convert.ToHexString(MD5.HashData(File.ReadAllBytes(file))).ToLowerInvariant();
    }
}
