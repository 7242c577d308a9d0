using UnityEngine;
using System.IO;
using System;
using System.Text;
using System.Xml;
using System.Security.Cryptography;

/// <summary>
/// On start, reads each Map/LevelNNN.xml beside the data folder and writes an encrypted copy to
/// Resources/Map/LevelNNN.txt.
/// </summary>
public class EncryptData : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Levels count from 1. Names are padded to three digits, e.g. 7 gives Level007, 42 gives
        // Level042 and 123 gives Level123.
        for(int i = 1; i < LevelButtonManager.levelCount + 1; i++)
        {
            string nameString = i.ToString();
            if (nameString.Length==1)
            {
                nameString = "Level" + "00" + nameString ;
            }
            else if(nameString.Length == 2)
            {
                nameString = "Level" + "0" + nameString;
            }else
            {
                nameString = "Level" + nameString;
            }
            string path = Application.dataPath + "/../Map/" + nameString + ".xml";
            // A missing level file throws here and stops the rest of the loop.
            FileStream filestream = new FileStream(path, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(filestream);
            string xml = sr.ReadToEnd();
            sr.Close();
            XmlDocument doc = new XmlDocument();

            FileStream writeStream = new FileStream(Application.dataPath + "/Resources/Map/" + nameString + ".txt", FileMode.Create, FileAccess.Write);//创建写入文件 
            StreamWriter sw = new StreamWriter(writeStream);
            string encrypted = EncryptString(xml, "CHANGEME");
            sw.Write(encrypted);//开始写入值
            sw.Close();
            writeStream.Close();
        }
        
    }

    /// <summary>
    /// DES uses the key bytes as the IV too. DES needs an 8-byte key, so sKey must be 8 ASCII
    /// characters. The output is hex pairs joined by '-', e.g. "3F-A0".
    /// </summary>
    public static string EncryptString(string input, string sKey)
    {
        byte[] inputByteArray = Encoding.UTF8.GetBytes(input);
        using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
        {
            des.Key = Encoding.ASCII.GetBytes(sKey);
            des.IV = Encoding.ASCII.GetBytes(sKey);
            ICryptoTransform desencrypt = des.CreateEncryptor();
            byte[] result = desencrypt.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);
            return BitConverter.ToString(result);
        }
    }

    /// <summary>
    /// Reverses EncryptString. The input must be '-'-separated hex pairs, and the same 8-character
    /// key is needed.
    /// </summary>
    public static string DecryptString(string input, string sKey)
    {
        string[] sInput = input.Split("-".ToCharArray());
        byte[] data = new byte[sInput.Length];
        for (int i = 0; i < sInput.Length; i++)
        {
            data[i] = byte.Parse(sInput[i], System.Globalization.NumberStyles.HexNumber);
        }
        using (DESCryptoServiceProvider DES = new DESCryptoServiceProvider())
        {
            DES.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
            DES.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
            ICryptoTransform desencrypt = DES.CreateDecryptor();
            byte[] result = desencrypt.TransformFinalBlock(data, 0, data.Length);
            return Encoding.UTF8.GetString(result);
        }
    }


}
