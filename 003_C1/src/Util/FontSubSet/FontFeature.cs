using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A font feature that a text format turns on or off.
        /// </summary>
        public class FontFeature
        {
            public FontFeature(FeatureTag featureTag, bool enabled = true, int innerValue = 1)
            {
                FeatureTag = featureTag;
                Enabled = enabled;
                InnerValue = innerValue;
            }

            public FeatureTag FeatureTag { get; private set; }
            public bool Enabled { get; private set; }
            /// <summary>
            /// The alternate to pick: n &gt; 1 takes the n-th alternate, -n the n-th counted from the
            /// last (clamped); 1 and -1 leave the default.
            /// </summary>
            public int InnerValue { get; private set; }

            /// <summary>
            /// True when both lists hold the same features in the same order.
            /// </summary>
            public static bool SameFeatures(FontFeature[] features1, FontFeature[] features2)
            {
                if (ReferenceEquals(features1, features2))
                    return true;
                if (features1 == null || features2 == null || features1.Length != features2.Length)
                    return false;
                for (int i = 0; i < features1.Length; i++)
                {
                    var f1 = features1[i];
                    var f2 = features2[i];
                    if (f1 != f2 && (f1 == null || f2 == null || f1.FeatureTag != f2.FeatureTag
                        || f1.Enabled != f2.Enabled || f1.InnerValue != f2.InnerValue))
                        return false;
                }
                return true;
            }
        }
    }
}
