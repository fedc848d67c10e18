/*
 * Picture box contract holding an image, with a bindable data source and member and an
 * ImageChanged event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input
{
    internal interface IPictureBox
    {
        event EventHandler ImageChanged;

        object DataSource { get; set; }

        string DataMember { get; set; }

        Image Image { get; set; }

    }
}
