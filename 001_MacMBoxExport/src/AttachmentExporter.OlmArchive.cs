/*
 * Packs every file and subfolder under a source folder into one archive file with a fixed binary
 * layout. A first pass writes one content record per entry, holding a checksum, the entry's
 * relative name, its length and its bytes, and remembers where each record starts. A second pass
 * walks the same entry list in the same order and writes a key record per entry, ending with the
 * start offset saved by the first pass. A trailer then stores the entry count, the key region's
 * start and length, and fixed blocks. Exceptions are logged, not thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Creates or overwrites strOLMPath. strFolderPath must be given without a trailing
        /// separator, because each entry's relative name is cut from the full path by position.
        /// </summary>
        public void CreateOLMFile(string strFolderPath, string strOLMPath)
        {
            try
            {
                // Holds the start offset of each content record, in entry order. The key pass
                // reads it by index, and its count goes into the trailer.
                List<long> lstCntOffset = new List<long>();
                // Folders are entries too, not only files. Both passes iterate this one array, and
                // that shared order is what pairs each key record with its content record.
                string[] lstFiles = Directory.GetFileSystemEntries(strFolderPath, "*", SearchOption.AllDirectories);

                FileStream fileStreamW = File.Create(strOLMPath);

                byte[] dataSignature0000 = new byte[] { 0, 0, 0, 0 };

                foreach (string itemFile in lstFiles)
                {
                    try
                    {
                        FileInfo fileInfo = new FileInfo(itemFile);
                        string strItemName = string.Empty;
                        // Strips the folder path plus one separator character. For example, folder
                        // C:\in and entry C:\in\a\b.txt give a\b.txt.
                        strItemName = itemFile.Remove(0, strFolderPath.Length + 1);
                        if ((fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                        {
                            // A trailing backslash marks a folder, so a folder named a is stored
                            // as a\.
                            strItemName += @"\";
                        }
                        long CurrentPosition = fileStreamW.Position;

                        // The offset is saved before any byte of the record is written, so it
                        // points at the record's first byte. Because this happens before any later
                        // write can fail, every entry that gets this far keeps exactly one offset.
                        lstCntOffset.Add(CurrentPosition);

                        // Each content record opens with eight zero bytes, written as two separate
                        // four-byte writes.
                        fileStreamW.Write(dataSignature0000, 0, 4);

                        try
                        {
                            byte[] dataDDDD = new byte[4] { 0, 0, 0, 0 };
                            fileStreamW.Write(dataDDDD, 0, 4);
                        }
                        catch (Exception ex)
                        {
                            string strEx = string.Format("{0}", ex);
                            bool isErr = LogDll.WriteErrorLog("RecoveryOLM - " + strEx);
                        }

                        int length = 0;
                        try
                        {
                            if ((fileInfo.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
                            {
                                var bytesBinaryBody = File.ReadAllBytes(itemFile);
                                // The CRC32 of the file's bytes is written low byte first. For
                                // example, 0x12345678 becomes 78 56 34 12.
                                var crcCount = Crc32.CountCrc(bytesBinaryBody);
                                byte[] array = new byte[4];
                                array[0] = ((byte)((crcCount >> 0) & 0xFF));
                                array[1] = ((byte)((crcCount >> 8) & 0xFF));
                                array[2] = ((byte)((crcCount >> 16) & 0xFF));
                                array[3] = ((byte)((crcCount >> 24) & 0xFF));
                                fileStreamW.Write(array, 0, 4);
                                length = bytesBinaryBody.Length;
                            }
                            else
                            {
                                // A folder gets a zero checksum, and length stays 0, so its length
                                // fields below come out as zeros.
                                var array1 = new byte[4] { 0, 0, 0, 0 };
                                fileStreamW.Write(array1, 0, 4);
                            }
                        }
                        catch (Exception ex)
                        {
                            string strEx = string.Format("{0}", ex);
                            bool isErr = LogDll.WriteErrorLog("RecoveryOLM - " + strEx);
                        }

                        // These four fixed bytes open every record's fixed fields. The same four
                        // also start the trailer's 28-byte block.
                        byte[] dataVersion = new byte[] { 86, 50, 0, 0 };

                        fileStreamW.Write(dataVersion, 0, 4);

                        string name = strItemName;
                        // The name length goes out as two bytes, low byte first, taken from the
                        // UTF-8 byte count written below; a 300-byte name gives 0x2C, 0x01. Only the
                        // low 16 bits of the count are kept.
                        short num5 = (short)System.Text.Encoding.UTF8.GetByteCount(name);
                        byte num6 = (byte)num5;
                        fileStreamW.WriteByte(num6);
                        byte num7 = (byte)(num5 >> 8);
                        fileStreamW.WriteByte(num7);

                        // The pair 1, 1 sits between the name length and the UTF-8 name bytes. The
                        // pair 1, 0 closes the name.
                        byte[] numArray10 = new byte[2] { 1, 1 };

                        fileStreamW.Write(numArray10, 0, 2);

                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(name);

                        fileStreamW.Write(bytes, 0, bytes.Length);

                        byte[] numArray01 = new byte[2] { 1, 0 };

                        fileStreamW.Write(numArray01, 0, 2);

                        // The body length is written high byte first, unlike the checksum and the
                        // name length. For example, 70000 (0x00011170) becomes 00 01 11 70.
                        byte[] array000 = new byte[4];
                        array000[0] = ((byte)((length >> 24) & 0xFF));
                        array000[1] = ((byte)((length >> 16) & 0xFF));
                        array000[2] = ((byte)((length >> 8) & 0xFF));
                        array000[3] = ((byte)(length & 0xFF));
                        byte[] dataValueBodyLength = array000;

                        // The four-byte groups run length, zero, length, zero: 16 bytes in all.
                        fileStreamW.Write(dataValueBodyLength, 0, 4);

                        byte[] arrayzz4 = new byte[4];

                        fileStreamW.Write(arrayzz4, 0, 4);

                        fileStreamW.Write(dataValueBodyLength, 0, 4);

                        fileStreamW.Write(arrayzz4, 0, 4);

                        // The file is read a second time here. Its bytes follow the header
                        // directly, so a record takes 38 bytes plus the name's byte count plus the
                        // body. For example, a.txt with 100 bytes takes 38 + 5 + 100 = 143.
                        if ((fileInfo.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
                        {
                            var bytesBinaryBody = File.ReadAllBytes(itemFile);
                            fileStreamW.Write(bytesBinaryBody, 0, bytesBinaryBody.Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure inside one entry is logged, and the loop moves on to the next
                        // entry. Bytes already written for that entry stay in the stream.
                        string strEx = string.Format("{0}", ex);
                        bool isErr = LogDll.WriteErrorLog("RecoveryOLM - " + strEx);
                    }
                }

                // The end of the last content record is where the key region starts. It is used
                // below both as a position and as the base for the key region's length.
                long NextPostion = fileStreamW.Position;

                byte[] dataKeySignature = new byte[] { 0, 0, 0, 0 };
                int keyIndex = 0;

                foreach (string itemFile in lstFiles)
                {
                    try
                    {
                        FileInfo fileInfo = new FileInfo(itemFile);
                        string strItemName = itemFile.Remove(0, strFolderPath.Length + 1);
                        if ((fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                        {
                            strItemName += @"\";
                        }

                        // Key records repeat the content record's opening, checksum, marker and
                        // name length. They differ in the six extra zero bytes after the name
                        // length and the eight-byte offset at the end, and they carry no file
                        // body.
                        fileStreamW.Write(dataKeySignature, 0, 4);

                        try
                        {
                            byte[] dataDDDD = new byte[4] { 0, 0, 0, 0 };
                            fileStreamW.Write(dataDDDD, 0, 4);
                        }
                        catch (Exception ex)
                        {
                            string strEx = string.Format("{0}", ex);
                            bool isErr = LogDll.WriteErrorLog("RecoveryOLM - " + strEx);
                        }

                        int length = 0;
                        try
                        {
                            if ((fileInfo.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
                            {
                                // The file is read again only to recompute the checksum, because
                                // the values from the first pass were not kept.
                                var bytesBinaryBody = File.ReadAllBytes(itemFile);
                                var crcCount = Crc32.CountCrc(bytesBinaryBody);
                                byte[] array = new byte[4];
                                array[0] = ((byte)((crcCount >> 0) & 0xFF));
                                array[1] = ((byte)((crcCount >> 8) & 0xFF));
                                array[2] = ((byte)((crcCount >> 16) & 0xFF));
                                array[3] = ((byte)((crcCount >> 24) & 0xFF));
                                fileStreamW.Write(array, 0, 4);
                                length = bytesBinaryBody.Length;
                            }
                            else
                            {
                                var array1 = new byte[4] { 0, 0, 0, 0 };
                                fileStreamW.Write(array1, 0, 4);
                            }
                        }
                        catch (Exception ex)
                        {
                            string strEx = string.Format("{0}", ex);
                            LogDll.WriteErrorLog("RecoveryOLM - " + strEx);
                        }

                        byte[] dataVersion = new byte[] { 86, 50, 0, 0 };

                        fileStreamW.Write(dataVersion, 0, 4);

                        string name = strItemName;
                        short num5 = (short)System.Text.Encoding.UTF8.GetByteCount(name);
                        byte num6 = (byte)num5;
                        fileStreamW.WriteByte(num6);
                        byte num7 = (byte)(num5 >> 8);
                        fileStreamW.WriteByte(num7);

                        // These two zero bytes and the four that follow appear only in key
                        // records. That makes a key record 52 bytes plus the name's byte count.
                        byte[] dataPropertiesCunt = new byte[2] { 0, 0 };

                        fileStreamW.Write(dataPropertiesCunt, 0, 2);

                        byte[] arrayProperties = new byte[4];

                        fileStreamW.Write(arrayProperties, 0, 4);

                        byte[] numArray10 = new byte[2] { 1, 1 };

                        fileStreamW.Write(numArray10, 0, 2);

                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(name);

                        fileStreamW.Write(bytes, 0, bytes.Length);

                        byte[] numArray01 = new byte[2] { 1, 0 };

                        fileStreamW.Write(numArray01, 0, 2);

                        byte[] array000 = new byte[4];
                        array000[0] = ((byte)((length >> 24) & 0xFF));
                        array000[1] = ((byte)((length >> 16) & 0xFF));
                        array000[2] = ((byte)((length >> 8) & 0xFF));
                        array000[3] = ((byte)(length & 0xFF));
                        byte[] dataValueBodyLength = array000;

                        fileStreamW.Write(dataValueBodyLength, 0, 4);

                        byte[] arrayzz4 = new byte[4];

                        fileStreamW.Write(arrayzz4, 0, 4);

                        fileStreamW.Write(dataValueBodyLength, 0, 4);

                        fileStreamW.Write(arrayzz4, 0, 4);

                        // Writes the matching content record's start offset as eight bytes, high
                        // byte first. For example, an offset of 4096 becomes 00 00 00 00 00 00 10
                        // 00.
                        byte[] arrayOffset = new byte[8];
                        arrayOffset[0] = ((byte)((lstCntOffset[keyIndex] >> 56) & 0xFF));
                        arrayOffset[1] = ((byte)((lstCntOffset[keyIndex] >> 48) & 0xFF));
                        arrayOffset[2] = ((byte)((lstCntOffset[keyIndex] >> 40) & 0xFF));
                        arrayOffset[3] = ((byte)((lstCntOffset[keyIndex] >> 32) & 0xFF));
                        arrayOffset[4] = ((byte)((lstCntOffset[keyIndex] >> 24) & 0xFF));
                        arrayOffset[5] = ((byte)((lstCntOffset[keyIndex] >> 16) & 0xFF));
                        arrayOffset[6] = ((byte)((lstCntOffset[keyIndex] >> 8) & 0xFF));
                        arrayOffset[7] = ((byte)(lstCntOffset[keyIndex] & 0xFF));
                        byte[] dataOffset = arrayOffset;

                        fileStreamW.Write(dataOffset, 0, 8);

                        // keyIndex moves forward only as the last step of a finished key record.
                        // This index is what selects the offset from lstCntOffset for the next
                        // entry.
                        keyIndex++;
                    }
                    catch (Exception ex)
                    {
                        string strEx = string.Format("{0}", ex);
                        bool isErr = LogDll.WriteErrorLog("RecoveryOLM - " + strEx);
                    }
                }

                // This marks the end of the key region and the start of the trailer. Its value is
                // written near the end of the trailer.
                long KeyEndPosition = fileStreamW.Position;

                // This block of 1024 zero bytes is written here and again as the file's final
                // bytes.
                byte[] dataCNTKeyHeader = new byte[1024];

                try
                {
                    fileStreamW.Write(dataCNTKeyHeader, 0, dataCNTKeyHeader.Length);
                }
                catch (Exception ex)
                {
                    string strEx = string.Format("{0}", ex);
                    bool isErr = LogDll.WriteErrorLog("RecoveryOLM - " + strEx);
                }

                byte[] arrayCntKey = new byte[4];
                fileStreamW.Write(arrayCntKey, 0, 4);

                byte[] arrayCntKey000 = new byte[4];
                // The entry count is the number of content records that got an offset. It is
                // written high byte first, twice, with zero words before, between and after.
                arrayCntKey000[0] = ((byte)((lstCntOffset.Count >> 24) & 0xFF));
                arrayCntKey000[1] = ((byte)((lstCntOffset.Count >> 16) & 0xFF));
                arrayCntKey000[2] = ((byte)((lstCntOffset.Count >> 8) & 0xFF));
                arrayCntKey000[3] = ((byte)(lstCntOffset.Count & 0xFF));
                byte[] dataCNT = arrayCntKey000;

                fileStreamW.Write(dataCNT, 0, 4);

                fileStreamW.Write(arrayCntKey, 0, 4);

                fileStreamW.Write(dataCNT, 0, 4);

                fileStreamW.Write(arrayCntKey, 0, 4);

                byte[] array3 = new byte[8];
                // The key region's length in bytes is written high byte first. For example, keys
                // from 5000 to 5200 give 200.
                array3[0] = ((byte)((((KeyEndPosition - NextPostion) >> 56) & 0xFF)));
                array3[1] = ((byte)((((KeyEndPosition - NextPostion) >> 48) & 0xFF)));
                array3[2] = ((byte)((((KeyEndPosition - NextPostion) >> 40) & 0xFF)));
                array3[3] = ((byte)((((KeyEndPosition - NextPostion) >> 32) & 0xFF)));
                array3[4] = ((byte)((((KeyEndPosition - NextPostion) >> 24) & 0xFF)));
                array3[5] = ((byte)((((KeyEndPosition - NextPostion) >> 16) & 0xFF)));
                array3[6] = ((byte)((((KeyEndPosition - NextPostion) >> 8) & 0xFF)));
                array3[7] = ((byte)(((KeyEndPosition - NextPostion) & 0xFF)));
                byte[] dataNextHeader = array3;

                fileStreamW.Write(dataNextHeader, 0, 8);

                byte[] array4 = new byte[8];
                // The position where the key region starts, also written as eight bytes, high byte
                // first.
                array4[0] = ((byte)((NextPostion >> 56) & 0xFF));
                array4[1] = ((byte)((NextPostion >> 48) & 0xFF));
                array4[2] = ((byte)((NextPostion >> 40) & 0xFF));
                array4[3] = ((byte)((NextPostion >> 32) & 0xFF));
                array4[4] = ((byte)((NextPostion >> 24) & 0xFF));
                array4[5] = ((byte)((NextPostion >> 16) & 0xFF));
                array4[6] = ((byte)((NextPostion >> 8) & 0xFF));
                array4[7] = ((byte)(NextPostion & 0xFF));
                byte[] dataPostion = array4;

                fileStreamW.Write(dataPostion, 0, 8);

                // This fixed 28-byte block is written as it stands.
                byte[] dataKeyHeader = new byte[] { 86, 50, 0, 0, 7, 0, 7, 0, 50, 0, 50, 0, 1, 1, 1, 1, 1, 1, 50, 0, 50, 0, 1, 0, 0, 0, 0, 0 };

                try
                {
                    fileStreamW.Write(dataKeyHeader, 0, dataKeyHeader.Length);
                }
                catch (Exception ex)
                {
                    string strEx = string.Format("{0}", ex);
                    bool isErr = LogDll.WriteErrorLog("RecoveryOLM - " + strEx);
                }

                fileStreamW.Write(arrayCntKey, 0, 4);

                // array4 is reused for KeyEndPosition. This is safe because its earlier contents
                // were already written to the stream, and dataPostion still refers to the same
                // array.
                array4[0] = ((byte)((KeyEndPosition >> 56) & 0xFF));
                array4[1] = ((byte)((KeyEndPosition >> 48) & 0xFF));
                array4[2] = ((byte)((KeyEndPosition >> 40) & 0xFF));
                array4[3] = ((byte)((KeyEndPosition >> 32) & 0xFF));
                array4[4] = ((byte)((KeyEndPosition >> 24) & 0xFF));
                array4[5] = ((byte)((KeyEndPosition >> 16) & 0xFF));
                array4[6] = ((byte)((KeyEndPosition >> 8) & 0xFF));
                array4[7] = ((byte)(KeyEndPosition & 0xFF));

                dataPostion = array4;

                fileStreamW.Write(dataPostion, 0, 8);

                // A single byte of 28 follows, then a zero word.
                fileStreamW.WriteByte(28);

                fileStreamW.Write(arrayCntKey, 0, 4);

                // Then 696 zero bytes, followed by the shared 1024-byte zero block, finish the
                // file.
                byte[] dataKey8 = new byte[696];

                try
                {
                    fileStreamW.Write(dataKey8, 0, dataKey8.Length);
                }
                catch (Exception ex)
                {
                    string strEx = string.Format("{0}", ex);
                    LogDll.WriteErrorLog("RecoveryOLM - " + strEx);
                }

                try
                {
                    fileStreamW.Write(dataCNTKeyHeader, 0, dataCNTKeyHeader.Length);
                }
                catch (Exception ex)
                {
                    string strEx = string.Format("{0}", ex);
                    bool isErr = LogDll.WriteErrorLog("RecoveryOLM - " + strEx);
                }

                // The stream is closed only on this path. Closing flushes any buffered bytes to
                // disk.
                fileStreamW.Close();
            }
            catch (Exception ex)
            {
                // Covers failures outside the per-entry loops, such as listing the folder or
                // creating the output file. The error is logged and the method returns normally.
                string strEx = string.Format("{0}", ex);
                bool isErr = LogDll.WriteErrorLog("RecoveryOLM - " + strEx);
            }
        }
    }
}
