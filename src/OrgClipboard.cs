/*
 * Turns the clipboard contents into new complex records for pasting. Text is checked first, then a
 * file list, then an image, and only the first kind found is read. The result is null rather than
 * an empty list when nothing usable was found.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing;

namespace Ixvetra
{
    public static class OrgClipboard
    {
        public static List<OrgComplexData> GetComplexDatas()
        {
            List<OrgComplexData> datas = new List<OrgComplexData>();
            if (Clipboard.ContainsText())
            {
                StringReader reader = new StringReader(Clipboard.GetText());
                while (true)
                {
                    string line = reader.ReadLine();
                    if (line == null)
                        break;
                    OrgComplexData data = new OrgComplexData();
                    // Each line reads as name=referent. Text after a second equals sign is
                    // dropped, so a=b=c gives name a and referent b. Split returns at least one
                    // part.
                    string[] parts = line.Split('=');
                    if (parts.Length > 0)
                        data.Name = parts[0];
                    if (parts.Length > 1)
                        data.Referent = parts[1];
                    // Lines whose name is blank are skipped.
                    if (data.Name.Trim().Length > 0)
                       datas.Add(data);
                }
            }
            else if (Clipboard.ContainsFileDropList())
            {
                foreach (String fileName in Clipboard.GetFileDropList())
                {
                    // The extension test ignores case, so ".JPG" or ".PNG" files are taken too.
                    string extension = Path.GetExtension(fileName).ToLowerInvariant();
                    if (extension == ".jpg" || extension == ".jpeg" || extension == ".bmp" || extension == ".gif" || extension == ".png")
                    {
                        OrgComplexData data = new OrgComplexData();
                        data.Name = Path.GetFileName(fileName);
                        data.Picture = File.ReadAllBytes(fileName);
                        datas.Add(data);
                    }
                }
            }
            else if (Clipboard.ContainsImage())
            {
                MemoryStream stream = new MemoryStream();
                using (Image image = Clipboard.GetImage())
                    image.Save(stream, ImageFormat.Bmp);
                OrgComplexData data = new OrgComplexData();
                data.Picture = stream.ToArray();
                // The number comes from the array object's hash code, which depends on the object
                // and not on its bytes, so two pastes of one image can get different names.
                data.Name = "Image " + data.Picture.GetHashCode().ToString();
                datas.Add(data);
            }
            return datas.Count > 0 ? datas : null;
        }
    }
}
