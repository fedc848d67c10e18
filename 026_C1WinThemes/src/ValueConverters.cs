using System;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using C1.Win.Util;


using C1.Win.Themes;

namespace C1.Win.Themes {
  /// <summary>
  /// The F (font size) valueconverter converts a FontSizeProp instance to and from a string. 
  /// </summary>
  public class VcFontSize : ValueConverter {
    /// <summary>
    /// Test if this converter can convert TI.
    /// </summary>
    /// <param name="ti">theme item to test</param>
    /// <returns>true if is a FontSizeProp</returns>
    public override bool CanReference(ThemeItem ti) {
      // The is test returns false for a null item and true for any subclass of FontSizeProp. A
      // derived property type is therefore claimed by this converter unless another converter is
      // consulted first.
      return ti is FontSizeProp;
    }
  }
  
  /// <summary>
  /// The E valueconverter converts a EnumProp instance to and from a string. 
  /// </summary>
  public class VcEnum<T> : ValueConverter where T : struct {
    /// <summary>
    /// Test if this converter can convert TI.
    /// </summary>
    /// <param name="ti">theme item to test</param>
    /// <returns>true if is a EnumProp</returns>
    public override bool CanReference(ThemeItem ti) {
      // The match needs the same T, so an EnumProp built over a different enum type is rejected.
      // Each enum type therefore needs its own VcEnum<T> instance.
      return ti is EnumProp<T>;
    }
    /// <summary>
    /// Return the enum type the converter can operate on.
    /// </summary>
    /// <returns>the enum type for which this converter was constructed</returns>
    public override Type GetEnumType() {
      // This reads the type argument from the runtime type, so it gives T only when the instance
      // is exactly a VcEnum<T>. A non-generic subclass has no generic arguments, and indexing the
      // empty array would throw IndexOutOfRangeException.
      return GetType().GetGenericArguments()[0];
    }
  }

  /// <summary>
  /// The L valueconverter converts a BoolProp instance to and from a string. 
  /// </summary>
  public class VcBool : ValueConverter {
    /// <summary>
    /// Test if this converter can convert TI.
    /// </summary>
    /// <param name="ti">theme item to test</param>
    /// <returns>true if is a BoolProp</returns>
    public override bool CanReference(ThemeItem ti) {
      // Only BoolProp items and their subclasses match here. A null item yields false rather than
      // an exception.
      return ti is BoolProp;
    }
  }

  /// <summary>
  /// The C valueconverter converts a GradientCenterProp instance to and from a string. 
  /// </summary>
  public class VcGradientCenter : ValueConverter {
    /// <summary>
    /// Test if this converter can convert TI.
    /// </summary>
    /// <param name="ti">theme item to test</param>
    /// <returns>true if is a GradientCenterProp</returns>
    public override bool CanReference(ThemeItem ti) {
      // A null item or any item that is not a GradientCenterProp yields false.
      return ti is GradientCenterProp;
    }
  }

  /// <summary>
  /// The S valueconverter converts a StringProp instance to and from a string. 
  /// </summary>
  public class VcString : ValueConverter {
    /// <summary>
    /// Test if this converter can convert TI.
    /// </summary>
    /// <param name="ti">theme item to test</param>
    /// <returns>true if is a StringProp</returns>
    public override bool CanReference(ThemeItem ti) {
      // Subclasses of StringProp also match, so the order in which converters are tried decides
      // who handles a derived string property.
      return ti is StringProp;
    }
  }

  /// <summary>
  /// The S valueconverter converts a FontNameProp instance to and from a string. 
  /// </summary>
  public class VcFontName : ValueConverter {
    /// <summary>
    /// Test if this converter can convert TI.
    /// </summary>
    /// <param name="ti">theme item to test</param>
    /// <returns>true if is a FontNameProp</returns>
    public override bool CanReference(ThemeItem ti) {
      // Only FontNameProp and its subclasses match. A null item yields false.
      return ti is FontNameProp;
    }
  }

  /// <summary>
  /// The R valueconverter converts an ImageProp instance to and from a string. 
  /// </summary>
  public class VcImage : ValueConverter {
    /// <summary>
    /// Test if this converter can convert TI.
    /// </summary>
    /// <param name="ti">theme item to test</param>
    /// <returns>true if is a ImageProp</returns>
    public override bool CanReference(ThemeItem ti) {
      // A null item yields false. Any ImageProp subclass is accepted.
      return ti is ImageProp;
    }

    /// <summary>
    /// Returns the image of TI as a base64 string.
    /// </summary>
    protected override string Format(ThemeItem ti) {
      return BinarySerializer.ImageToBase64String((Image)ti.Value);
    }

    /// <summary>
    /// Returns the image a base64 string holds.
    /// </summary>
    protected override object Parse(ThemeItem ti, string s) {
      return BinarySerializer.ImageFromBase64String(s);
    }
  }

  /// <summary>
  /// The F valueconverter converts a FontProp instance to and from a string. 
  /// </summary>
  public class VcFont : ValueConverter {
    /// <summary>
    /// Test if this converter can convert TI.
    /// </summary>
    /// <param name="ti">theme item to test</param>
    /// <returns>true if is a FontProp</returns>
    public override bool CanReference(ThemeItem ti) {
      // Only FontProp and its subclasses match. A null item yields false.
      return ti is FontProp;
    }
  }

  /// <summary>
  /// The T valueconverter converts a ThicknessProp instance to and from a string. 
  /// Both simple and complex (with units) formats are possible.
  /// </summary>
  public class VcThickness : ValueConverter {
    /// <summary>
    /// Test if this converter can convert TI.
    /// </summary>
    /// <param name="ti">theme item to test</param>
    /// <returns>true if is a ThicknessProp</returns>
    public override bool CanReference(ThemeItem ti) {
      // Only ThicknessProp and its subclasses match. A null item yields false.
      return ti is ThicknessProp;
    }
  }

  /// <summary>
  /// The T valueconverter converts a BlendProp instance to and from a string. 
  /// Both simple and complex (with units) formats are possible.
  /// </summary>
  public class VcThemeBlend : ValueConverter {
    /// <summary>
    /// Test if this converter can convert TI.
    /// </summary>
    /// <param name="ti">theme item to test</param>
    /// <returns>true if is a BlendProp</returns>
    public override bool CanReference(ThemeItem ti) {
      // Any BlendProp subclass also matches here, so the order in which converters are tried
      // matters if other blend types derive from it.
      return ti is BlendProp;
    }

    /// <summary>
    /// Returns the converter that writes and reads a blend as a string of position,factor pairs.
    /// </summary>
    protected override TypeConverter GetConverter(ThemeItem ti) {
      return new BlendConverter();
    }
  }
  
    /// <summary>
  /// The T valueconverter converts a ColorBlendProp instance to and from a string. 
  /// Both simple and complex (with units) formats are possible.
  /// </summary>
  public class VcThemeColorBlend : ValueConverter {
    /// <summary>
    /// Test if this converter can convert TI.
    /// </summary>
    /// <param name="ti">theme item to test</param>
    /// <returns>true if is a ColorBlendProp</returns>
    public override bool CanReference(ThemeItem ti) {
      // Only ColorBlendProp and its subclasses match. A null item yields false.
      return ti is ColorBlendProp;
    }

    /// <summary>
    /// Returns the converter that writes and reads a colour blend as a string of position|colour pairs.
    /// </summary>
    protected override TypeConverter GetConverter(ThemeItem ti) {
      return new ColorBlendConverter();
    }
  }


  /// <summary>
  /// Exception indicating a logic error.
  /// </summary>
  public class EShouldNeverBeHere : Exception {
    /// <summary>
    /// Constructs a new instance of an EShouldNeverBeHere exception.
    /// </summary>
    public EShouldNeverBeHere() {
    }
  }
}
