/*
 * Builds and reads XML upgrade packages holding PSAFileData. CreateUpdateFile can copy a text file
 * into the data's HexData, then writes the data as ASCII XML to a fixed temp path and returns that
 * path. GetUpgradeDataFromPSAFile decrypts a file to a temporary copy, deserializes it and deletes
 * the copy whether or not reading succeeds.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Lorrotro.Products.PGA
{
    class PSAFileManager
    {
        #region Constructors
        /// <summary>
        /// A private constructor with only static methods means the class is never instantiated.
        /// </summary>
        private PSAFileManager()
        {
        }
        #endregion

        #region Public Methods
        public static string CreateUpdateFile(string hexFilePath,
                                              string configFilePath,
                                              PSAFileData fileOptions)
        {
            //if hex file is specified, add to upgrade data
            if (hexFilePath.Length > 0)
            {
                // An empty path skips this step, so the serialized HexData keeps whatever value
                // fileOptions already held.
                AddHexDataToUpgradeData(hexFilePath, ref fileOptions);
            }

            //temporary file path
            string filePath = Path.GetTempPath() + "psa.xml";

            //create the upgrade file
            FileStream fileStream = new FileStream(filePath, FileMode.Create);
            XmlSerializer serializer = new XmlSerializer(typeof(PSAFileData));
            XmlWriter xmlWriter = new XmlTextWriter(fileStream, Encoding.ASCII);
            serializer.Serialize(xmlWriter, fileOptions);
            // Closing the writer flushes it and closes the file stream, so the file is complete
            // before its path is returned.
            xmlWriter.Close();

            // Every call uses the same name, so each call overwrites the previous package.
            return filePath;
        }

        public static PSAFileData GetUpgradeDataFromPSAFile(string filePath)
        {
            PSAFileData data = new PSAFileData();

            LorrotroSecureFiles filesMgr = new LorrotroSecureFiles();
            string tempFileName = filesMgr.DecryptFile(filePath);
            XmlReaderSettings settings = new XmlReaderSettings();
            XmlReader reader = XmlReader.Create(tempFileName, settings);

            //try to open the file
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(PSAFileData));
                data = (PSAFileData)ser.Deserialize(reader);
            }
            catch (Exception ex)
            {
                // Any failure, such as malformed XML, surfaces as an ApplicationException with the
                // original as its inner exception.
                throw new ApplicationException("Error reading upgrade data from upgrade file.", ex);
            }
            finally
            {
                reader.Close();
                // The decrypted copy is removed on both success and failure.
                File.Delete(tempFileName);
            }

            return data;
        }
        #endregion

        #region Private Methods
        private static void AddHexDataToUpgradeData(string filePath, ref PSAFileData upgradeData)
        {
            // The whole file is read as text and stored unchanged, with no check of its content.
            string hexData = File.ReadAllText(filePath);
            upgradeData.HexData = hexData;
        }

        private static void CreateConfigSection()
        {
        }
        #endregion
    }

    public enum UpgradeFileTargetDeviceEnum { ASPIDA, SUB_ASPIDA }
}
