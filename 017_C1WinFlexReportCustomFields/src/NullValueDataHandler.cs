/*
 * Wraps another data handler as an empty source that keeps its fields: it reports zero rows, sits
 * at both start and end, has no bookmark and ignores navigation.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using C1.Win.FlexReport;

namespace C1.Win.FlexReport.CustomFields
{
    internal class NullValueDataHandler : DataHandlerBasedDataHandler
    {
        internal NullValueDataHandler( DataHandler baseDataHandler ) : base ( baseDataHandler )
        {
			// Reuses the wrapped handler's field list, so the columns remain while no rows exist.
			m_Fields = baseDataHandler.Fields;
        }

        public override bool BOF()
        {
            return true;
        }

        public override bool EOF()
        {
            return true;
        }

        public override int GetBookmark()
        {
            return -1;
        }

        public override void MoveFirst()
        {
            // Instead of moving this handler, sets the parent handler's bookmark to the parent's
            // Count.
            ParentDataHandler.SetBookmark( ParentDataHandler.Count );
        }

        public override void MoveLast()
        {
        }

        public override void MoveNext()
        {
        }

        public override void MovePrevious()
        {
        }

        public override void SetBookmark(int bookmark)
        {
        }

        public override int Count
        {
            get
            {
                return 0;
            }
        }
    }
}
