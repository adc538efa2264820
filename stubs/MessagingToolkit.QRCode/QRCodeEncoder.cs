// Stand-in for MessagingToolkit.QRCode (not served by NuGet here): the encoder members the code calls,
// handing on to QRCoder, so that Encode returns a real QR image of its text.
using System.Drawing;
using QRCoder;

namespace MessagingToolkit.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { BYTE }
        public enum ERROR_CORRECTION { L }

        public ENCODE_MODE QRCodeEncodeMode { get; set; }
        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }
        /// <summary>The QR version (size); 0 picks the smallest that holds the text.</summary>
        public int QRCodeVersion { get; set; }

        /// <summary>
        /// Always level L here; the library encodes at whatever level QRCodeErrorCorrect sets.
        /// </summary>
        public Bitmap Encode(string content)
        {
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, QRCodeGenerator.ECCLevel.L, true, false,
                QRCodeGenerator.EciMode.Default, QRCodeVersion > 0 ? QRCodeVersion : -1))
            using (QRCoder.QRCode code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(4);
            }
        }
    }
}

// Namespaces of the package that the code imports; nothing in them is used.
namespace MessagingToolkit.QRCode { internal class Package { } }
namespace MessagingToolkit.QRCode.Codec.Data { internal class Package { } }
namespace MessagingToolkit.QRCode.Codec.Reader.Util { internal class Package { } }
namespace MessagingToolkit.QRCode.Helper { internal class Package { } }
