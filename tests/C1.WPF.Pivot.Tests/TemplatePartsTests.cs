using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Resources;
using System.Text;
using Xunit;

// The built WPF assembly (net48; WPF does not run here) read as data: every template part its controls look up by name is
// named in its compiled themes/generic.xaml, and every image it loads by pack URI is built in as a WPF resource.
public class TemplatePartsTests
{
    [Fact]
    public void EveryPartAndImageTheControlsLookUpIsInTheAssembly()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "../../../../../041_C1WPFPivot/bin/Release/net48/C1.WPF.Pivot.dll");
        using (var pe = new PEReader(File.OpenRead(path)))
        {
            var md = pe.GetMetadataReader();
            // the parts' names: the controls' XxxElementName constants, and the panel's check box it looks up by its name
            var names = new List<string> { "_chkDeferUpdates" };
            foreach (var field in md.FieldDefinitions.Select(md.GetFieldDefinition))
            {
                if (md.GetString(field.Name).EndsWith("ElementName") && !field.GetDefaultValue().IsNil)
                {
                    var blob = md.GetBlobReader(md.GetConstant(field.GetDefaultValue()).Value);
                    names.Add(blob.ReadUTF16(blob.Length));
                }
            }
            Assert.Contains("CmdFieldSettings", names);

            // the WPF resources (C1.WPF.Pivot.g.resources): compiled XAML and Resource files by lower-case path
            var resource = md.ManifestResources.Select(md.GetManifestResource).Single(r => md.GetString(r.Name) == "C1.WPF.Pivot.g.resources");
            var reader = pe.GetSectionData(pe.PEHeaders.CorHeader.ResourcesDirectory.RelativeVirtualAddress).GetReader();
            reader.Offset = (int)resource.Offset;
            var files = new Dictionary<string, byte[]>();
            foreach (DictionaryEntry entry in new ResourceReader(new MemoryStream(reader.ReadBytes(reader.ReadInt32()))))
            {
                var data = new MemoryStream();
                ((Stream)entry.Value).CopyTo(data);
                files[(string)entry.Key] = data.ToArray();
            }
            Assert.True(files.ContainsKey("resources/collapsed.png") && files.ContainsKey("resources/expanded.png"));

            // BAML keeps each x:Name as a length-prefixed UTF-8 string
            string baml = Encoding.Latin1.GetString(files["themes/generic.baml"]);
            var missing = names.Where(name => !baml.Contains((char)name.Length + name)).ToList();
            Assert.Empty(missing);
        }
    }
}
