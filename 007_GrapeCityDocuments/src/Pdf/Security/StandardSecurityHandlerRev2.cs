/*
 * Fixes the handler at revision 2, version 1, with 40-bit keys. The four revision-2 permissions
 * are exposed as boolean properties, and each one reads or toggles a single bit of the shared
 * permission flags without touching the others.
 */
using GrapeCity.Documents.Pdf.Security;

namespace GrapeCity.Documents.Pdf.Security
{
    // PDF 1.4, 3.5 - 3.6
    internal class StandardSecurityHandlerRev2 : StandardSecurityHandler
    {
        /// <summary>
        /// Revision 2 selects the base class's 32-byte U comparison and its single-pass RC4 paths.
        /// </summary>
        public StandardSecurityHandlerRev2()
        {
            m_Revision = 2;
            m_Version = 1;
            m_EncryptionKeyLength = 40;
        }

        // PDF 1.4: Table 3.20, Table 3.21
        public bool AllowPrint
        {
            get
            {
                return (m_Permissons & Permissions.Print) != 0;
            }
            set
            {
                if (value)
                    m_Permissons |= Permissions.Print;
                else
                    m_Permissons &= ~Permissions.Print;
            }
        }

        /// <summary>
        /// This maps bit 0x8 only. Rev3 reports the same bit as one flag of EditingPermissions.
        /// </summary>
        public bool AllowEditContent
        {
            get
            {
                return (m_Permissons & Permissions.CreateModifyFormFields) != 0;
            }
            set
            {
                // NOTE! The Create/Modify-Form-Fields bitmask has different definition between rev. 2 and 3!
                if (value)
                    m_Permissons |= Permissions.CreateModifyFormFields;
                else
                    m_Permissons &= ~Permissions.CreateModifyFormFields;
            }
        }

        public bool AllowCopyContent
        {
            get
            {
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

        public bool AllowEditAnnotations
        {
            get
            {
                return (m_Permissons & Permissions.CreateModifyAnnotationsFillFieldValues) != 0;
            }
            set
            {
                if (value)
                    m_Permissons |= Permissions.CreateModifyAnnotationsFillFieldValues;
                else
                    m_Permissons &= ~Permissions.CreateModifyAnnotationsFillFieldValues;
            }
        }
    }
}
