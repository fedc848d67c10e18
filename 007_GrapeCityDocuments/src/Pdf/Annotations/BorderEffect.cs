using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal class BorderEffect : NotifyObject
  {
    private const BorderEffectType c_DefType = BorderEffectType.None;
    private const float c_DefIntensity = 0f;

    private BorderEffectType _type;
    private float _intensity;

    internal void Read(IPdfDictHolder pdh)
    {
      // Intensity is read first, so it is set even when the S entry is missing.
      _intensity = pdh.GetFloat("I", c_DefIntensity);

      _type = c_DefType;

      // Only the name C changes the type, to Cloudy; S, any other name or a missing entry leaves
      // None.
      if (pdh.TryGetName("S", out var s, true))
      {
        switch (s)
        {
          case "S":
            _type = c_DefType;
            return;
          case "C":
            _type = BorderEffectType.Cloudy;
            break;
        }
      }
    }

    public void AssignFrom(BorderEffect source)
    {
      _type = source._type;
      _intensity = source._intensity;
    }

    public float Intensity
    {
      get => _intensity;
      set
      {
        if (_intensity == value) return;
        _intensity = value;
        OnPropertyChanged(nameof(Intensity));
      }
    }

    public BorderEffectType Type
    {
      get => _type;
      set
      {
        if (_type == value) return;
        _type = value;
        OnPropertyChanged(nameof(Type));
      }
    }
  }
}
