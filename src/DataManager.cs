/*
 * Stores three kinds of data (settings, common data and game data in numbered slots) as
 * AES-encrypted JSON files under Application.persistentDataPath. Save serializes the matching
 * object held by GManager.instance with JsonUtility, encrypts its UTF-8 bytes and overwrites the
 * file. Load reverses this and replaces that object on GManager.instance. GetIdArray,
 * PartialSaveAtClear and GetSaveDataStrArray scan game slots 0 to 9 straight from disk and do not
 * touch GManager.instance. Every read and write goes through AesEncrypt and AesDecrypt, which
 * build their cipher from GetAesManager on each call, so a file written by any of these methods
 * can be read by the others.
 */
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;

namespace ZaldaLia
{
    public class DataManager
    {
        /// <summary>
        /// Selects which file and which GManager.instance field Save and Load work on.
        /// </summary>
        public enum Data
        {
            設定データ,
            コモンデータ,
            ゲームデータ
        }

        /// <summary>
        /// Builds a new AesManaged on every call, always with the same key and IV, so AesEncrypt
        /// and AesDecrypt stay exact inverses. The key and IV strings must each encode to exactly
        /// 16 bytes in UTF-8 to fit the 128-bit key and block size. Any non-ASCII character would
        /// change that length.
        /// </summary>
        private static AesManaged GetAesManager()
        {
            var iv = "PLACEHOLDER_IV16"; //16文字
            var key = "PLACEHOLDER_KEY1"; //16文字

            var aes = new AesManaged();
            aes.KeySize = 128; //AES128
            aes.BlockSize = 128;
            aes.Mode = CipherMode.CBC; //CBCモード
            aes.IV = Encoding.UTF8.GetBytes(iv);
            aes.Key = Encoding.UTF8.GetBytes(key);
            aes.Padding = PaddingMode.PKCS7;

            return aes;
        }

        /// <summary>
        /// PKCS7 padding always rounds the output up to the next multiple of 16 bytes. For example,
        /// 20 bytes of JSON become 32 bytes, and 32 bytes become 48 because a full padding block is
        /// added.
        /// </summary>
        private static byte[] AesEncrypt(byte[] byteText)
        {
            return GetAesManager().CreateEncryptor().TransformFinalBlock(byteText, 0, byteText.Length);
        }

        /// <summary>
        /// The input must be a whole number of 16-byte blocks with valid padding, or
        /// TransformFinalBlock throws. None of the callers in this class catch that exception.
        /// </summary>
        private static byte[] AesDecrypt(byte[] byteText)
        {
            return GetAesManager().CreateDecryptor().TransformFinalBlock(byteText, 0, byteText.Length);
        }

        /// <summary>
        /// Writes the current GManager.instance object of the chosen kind. index matters only for
        /// game data, where it picks the slot file.
        /// </summary>
        public static void Save(Data data, int index = 0)
        {
            string path = "";

            string json;

            // Each branch creates its folder first, because FileStream will not create missing
            // directories.
            switch (data)
            {
                case Data.設定データ:
                    if (!Directory.Exists(Application.persistentDataPath + "/SettingData"))
                    {
                        Directory.CreateDirectory(Application.persistentDataPath + "/SettingData");
                    }

                    path = Application.persistentDataPath + "/SettingData/.settingdata.bytes";

                    json = JsonUtility.ToJson(GManager.instance.m_SettingData);
                    break;

                case Data.コモンデータ:
                    if (!Directory.Exists(Application.persistentDataPath + "/CommonData"))
                    {
                        Directory.CreateDirectory(Application.persistentDataPath + "/CommonData");
                    }

                    path = Application.persistentDataPath + "/CommonData/.commondata.bytes";

                    json = JsonUtility.ToJson(GManager.instance.m_CommonData);
                    break;

                case Data.ゲームデータ:
                // Any value not listed above shares the game-data branch, so it writes a slot
                // file.
                default:
                    if (!Directory.Exists(Application.persistentDataPath + "/SaveData"))
                    {
                        Directory.CreateDirectory(Application.persistentDataPath + "/SaveData");
                    }

                    // For example, index 3 gives ".../SaveData/.savedata3.bytes", the same name
                    // pattern the slot-scanning methods below probe for 0 to 9.
                    path = Application.persistentDataPath + "/SaveData/" + ".savedata" + index + ".bytes";

                    json = JsonUtility.ToJson(GManager.instance.m_GameData);
                    break;
            }

            //暗号化
            byte[] encryptByteArray = AesEncrypt(Encoding.UTF8.GetBytes(json));

            // FileMode.Create truncates an existing file, so the old slot contents are fully
            // replaced.
            FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
            fs.Write(encryptByteArray, 0, encryptByteArray.Length);
            fs.Close();
        }

        /// <summary>
        /// Returns false when the file is absent, leaving GManager.instance unchanged. Otherwise it
        /// replaces the matching field with a newly deserialized object and returns true.
        /// </summary>
        public static bool Load(Data data, int index = 0)
        {
            string path = "";

            // There is no default branch. An unlisted value leaves path empty, File.Exists("") is
            // false, and the method returns false.
            switch (data)
            {
                case Data.設定データ:
                    // When the subfolder is missing, Load looks for the file directly under
                    // persistentDataPath instead, a location Save in this class never writes to.
                    if (!Directory.Exists(Application.persistentDataPath + "/SettingData"))
                    {
                        path = Application.persistentDataPath + "/.settingdata.bytes";
                    }
                    else
                    {
                        path = Application.persistentDataPath + "/SettingData/.settingdata.bytes";
                    }

                    break;

                case Data.コモンデータ:
                    if (!Directory.Exists(Application.persistentDataPath + "/CommonData"))
                    {
                        path = Application.persistentDataPath + "/.commondata.bytes";
                    }
                    else
                    {
                        path = Application.persistentDataPath + "/CommonData/.commondata.bytes";
                    }

                    break;

                // Unlike the other two kinds, game data has no fallback location, so a missing
                // SaveData folder simply makes File.Exists fail.
                case Data.ゲームデータ:
                    path = Application.persistentDataPath + "/SaveData/" + ".savedata" + index + ".bytes";
                    break;
            }

            if (!File.Exists(path))
            {
                return false;
            }

            byte[] encryptedText = File.ReadAllBytes(path);

            //復号化
            byte[] byteText = AesDecrypt(encryptedText);
            string json = Encoding.UTF8.GetString(byteText);

            // The whole object is replaced rather than merged. Any code still holding the previous
            // object keeps seeing the old values.
            switch (data)
            {
                case Data.設定データ:
                    SettingData sd = JsonUtility.FromJson<SettingData>(json);
                    GManager.instance.m_SettingData = sd;
                    break;

                case Data.コモンデータ:
                    CommonData cd = JsonUtility.FromJson<CommonData>(json);
                    GManager.instance.m_CommonData = cd;
                    break;

                case Data.ゲームデータ:
                    GameData gd = JsonUtility.FromJson<GameData>(json);
                    GManager.instance.m_GameData = gd;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Pairs the ID stored in a slot file with that slot's cleared flag, as read by GetIdArray.
        /// </summary>
        public class IdAndClearFlag
        {
            public int m_Id;
            public bool m_Cleared;

            public IdAndClearFlag(int id, bool cleared)
            {
                m_Id = id;
                m_Cleared = cleared;
            }

            /// <summary>
            /// Returns false only when id equals m_Id, and true for any other value.
            /// </summary>
            public bool Check(int id)
            {
                if (m_Id == id)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Only existing files add entries, so array positions do not correspond to slot numbers.
        /// For example, files in slots 0 and 5 give a two-element array. GameData.GetID relies on
        /// this to avoid reusing an ID.
        /// </summary>
        public static IdAndClearFlag[] GetIdArray()
        {
            List<IdAndClearFlag> list = new List<IdAndClearFlag>();

            for (int i = 0; i < 10; i++)
            {
                string path = Application.persistentDataPath + "/SaveData/" + ".savedata" + i + ".bytes";

                if (File.Exists(path))
                {
                    byte[] encryptedText = File.ReadAllBytes(path);

                    byte[] byteText = AesDecrypt(encryptedText);
                    string json = Encoding.UTF8.GetString(byteText);

                    GameData gd = JsonUtility.FromJson<GameData>(json);

                    list.Add(new IdAndClearFlag(gd.m_ID, gd.m_Cleared));
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Marks as cleared every slot file whose stored ID equals id; the loop does not stop at
        /// the first match. Because the loaded object is reserialized unchanged apart from
        /// m_Cleared, all other fields are kept. Slots that do not match are only read.
        /// </summary>
        public static void PartialSaveAtClear(int id)
        {
            for (int i = 0; i < 10; i++)
            {
                string path = Application.persistentDataPath + "/SaveData/" + ".savedata" + i + ".bytes";

                if (File.Exists(path))
                {
                    // ここから(ロード)

                    byte[] encryptedText = File.ReadAllBytes(path);

                    byte[] byteText = AesDecrypt(encryptedText);
                    string json = Encoding.UTF8.GetString(byteText);

                    GameData gd = JsonUtility.FromJson<GameData>(json);

                    // ここまで

                    if (gd.m_ID == id)
                    {
                        gd.m_Cleared = true;

                        // ここから(セーブ)

                        string json2 = JsonUtility.ToJson(gd);

                        //暗号化
                        byte[] encryptByteArray = AesEncrypt(Encoding.UTF8.GetBytes(json2));

                        FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
                        fs.Write(encryptByteArray, 0, encryptByteArray.Length);
                        fs.Close();

                        // ここまで
                    }
                }
            }
        }

        /// <summary>
        /// Always returns 10 strings, where index i is slot i. Missing slots yield "NoData", and
        /// present ones yield the stored m_Text.
        /// </summary>
        public static string[] GetSaveDataStrArray()
        {
            List<string> list = new List<string>();

            for (int i = 0; i < 10; i++)
            {
                string path = Application.persistentDataPath + "/SaveData/" + ".savedata" + i + ".bytes";

                if (!File.Exists(path))
                {
                    list.Add("NoData");
                    continue;
                }

                byte[] encryptedText = File.ReadAllBytes(path);

                byte[] byteText = AesDecrypt(encryptedText);
                string json = Encoding.UTF8.GetString(byteText);

                GameData gd = JsonUtility.FromJson<GameData>(json);

                list.Add(gd.m_Text);
            }

            return list.ToArray();
        }
    }
}
