using System;

namespace FenroTix
{
    /// <summary>
    /// Provides the interface for retreving the current serial number and the license
    /// preview certificate.  The SerialNumber property is a read/write property and must
    /// return a string containing the current serial number.  When the serial number is
    /// set, the implementer can store the new serial number.
    /// </summary>
    public interface IFenroTixSerialNumberStore
    {
        /// <summary>
        /// The host app supplies this value; setting it hands a new serial number to the
        /// implementer, which may persist it.
        /// </summary>
        String SerialNumber { set; get; }
        /// <summary>
        /// Read-only here; the store only supplies the certificate and never receives one.
        /// </summary>
        String PreviewCertificate { get; }
    }
}
