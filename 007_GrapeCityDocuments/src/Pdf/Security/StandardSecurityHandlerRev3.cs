/*
 * Configures the handler for revision 3, version 2, with 128-bit keys by default. Other lengths
 * come from the Length entry or the EncryptionKeyLength setter. Permissions are exposed as enums
 * and booleans mapped onto groups of bits in the shared flags. Each group setter clears its mask
 * and ORs in the chosen bits, leaving other bits unchanged. The revision set here switches the
 * base class to its 50-round hashing and 20-pass RC4 paths.
 */
using System;
using System.ComponentModel;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Security
{
    // PDF 1.4, 3.5 - 3.6
    internal class StandardSecurityHandlerRev3 : StandardSecurityHandler
    {
        public StandardSecurityHandlerRev3()
        {
            m_Revision = 3;
            m_Version = 2;
            m_EncryptionKeyLength = 128;
        }

        /// <summary>
        /// Virtual hook through which a validated key length is stored.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void SetEncryptionKeyLength(int value)
        {
            m_EncryptionKeyLength = value;
        }

        internal override void Build(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Build(doc, pdh);
            int length;
            // A Length outside 40 to 128 bits, such as 256, is ignored and the current length
            // stays.
            if (pdh.TryGetInt("Length", out length) && length >= 40 && length <= 128)
                m_EncryptionKeyLength = length;
        }

        // PDF 1.4 figure 3.2 bits 9-12 and corresponding notes
        public PrintingPermissions PrintingPermissions
        {
            get
            {
                // If the Print bit is off, the result is Disabled whatever the quality bit says.
                // Print on with QualityPrint off gives LowResolution.
                if ((m_Permissons & Permissions.Print) == 0)
                    return PrintingPermissions.Disabled;
                if ((m_Permissons & Permissions.QualityPrint) == 0)
                    return PrintingPermissions.LowResolution;
                return PrintingPermissions.Enabled;
            }
            set
            {
                // perms stays 0 for Disabled or any unlisted value, which clears both printing
                // bits. Enabled sets 0x804, and LowResolution sets only 0x4.
                Permissions perms = 0;
                switch (value)
                {
                    case PrintingPermissions.Enabled:
                        perms = Permissions.PrintingMask;
                        break;
                    case PrintingPermissions.LowResolution:
                        perms = Permissions.Print;
                        break;
                }
                // & binds tighter than |, so both printing bits are cleared first and then the
                // chosen ones are set.
                m_Permissons = m_Permissons & ~Permissions.PrintingMask | perms;
            }
        }

        // PDF 1.4 figure 3.2 bits 3-4, 6, 11 and corresponding notes
        public EditingPermissions EditingPermissions
        {
            get
            {
                // Each of the four editing bits that is set adds its matching flag to the result.
                var res = EditingPermissions.Disabled;
                if ((m_Permissons & Permissions.CreateModifyFormFields) != 0)
                    res |= EditingPermissions.CreateModifyFormFields;
                if ((m_Permissons & Permissions.CreateModifyAnnotationsFillFieldValues) != 0)
                    res |= EditingPermissions.CreateModifyAnnotationsFillFieldValues;
                if ((m_Permissons & Permissions.FillFieldValues) != 0)
                    res |= EditingPermissions.FillFieldValues;
                if ((m_Permissons & Permissions.AssembleDocument) != 0)
                    res |= EditingPermissions.AssembleDocument;
                return res;
            }
            set
            {
                // Both printing and editing setters leave other bits as they are. Here all four
                // bits of 0x528 are cleared first, so any flag not passed is turned off. For
                // example, passing only FillFieldValues leaves 0x100 set and clears 0x8, 0x20 and
                // 0x400.
                Permissions perms = 0;
                if ((value & EditingPermissions.CreateModifyFormFields) != 0)
                    perms |= Permissions.CreateModifyFormFields;
                if ((value & EditingPermissions.CreateModifyAnnotationsFillFieldValues) != 0)
                    perms |= Permissions.CreateModifyAnnotationsFillFieldValues;
                if ((value & EditingPermissions.FillFieldValues) != 0)
                    perms |= Permissions.FillFieldValues;
                if ((value & EditingPermissions.AssembleDocument) != 0)
                    perms |= Permissions.AssembleDocument;
                m_Permissons = m_Permissons & ~Permissions.EditingMask | perms;
            }
        }

        // PDF 1.4 figure 3.2 bits 5, 10 and corresponding notes
        // obsolete
        [Obsolete("Use CopyContent and CopyContentAccessibility")]
        public CopyContentPermissions CopyContentPermissions
        {
            get
            {
                // Reports Enabled when either 0x10 or 0x200 is set. Setting Enabled sets both
                // bits, and any other value clears both.
                if ((m_Permissons & Permissions.CopyContentMask) != 0)
                    return CopyContentPermissions.Enabled;
                return CopyContentPermissions.Disabled;
            }
            set
            {
                Permissions perms = 0;
                if (value == CopyContentPermissions.Enabled)
                    perms |= Permissions.CopyContentMask;
                m_Permissons = m_Permissons & ~Permissions.CopyContentMask | perms;
            }
        }

        public bool CopyContent
        {
            get
            {
                // Maps only bit 0x10; the accessibility bit 0x200 is handled separately by
                // CopyContentAccessibility.
                return (m_Permissons & Permissions.ExtractContent) != 0;
            }
            set
            {
                if (value)
                    m_Permissons |= Permissions.ExtractContent;
                else
                    m_Permissons &= ~Permissions.ExtractContent;
            }
        }

        public bool CopyContentAccessibility
        {
            get
            {
                return (m_Permissons & Permissions.ExtractContentDisabilities) != 0;
            }
            set
            {
                if (value)
                    m_Permissons |= Permissions.ExtractContentDisabilities;
                else
                    m_Permissons &= ~Permissions.ExtractContentDisabilities;
            }
        }

        // section 3.5.2 (and onwards)
        public int EncryptionKeyLength
        {
            get { return m_EncryptionKeyLength; }
            set
            {
                // An unchanged value returns without calling the hook. Otherwise only multiples of
                // 8 from 40 to 128 pass: 56 is stored, while 60 or 136 throw ArgumentException.
                if (m_EncryptionKeyLength == value)
                    return;
                if (value < 40 || value > 128 || value % 8 != 0)
                    throw new ArgumentException();
                SetEncryptionKeyLength(value);
            }
        }
    }
}
