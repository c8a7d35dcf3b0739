/*
 * Contract for an engraver description. It names the selectable engravers, lists CO2 and fiber
 * lasers, gives resolution and field size, and converts to and from XML. Because it extends
 * IDataErrorInfo, implementers also report validation errors for each property name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace Import3D.Model
{
    public interface IEngraver : IDataErrorInfo
    {
        List<string> EngraverNames { get; }
        string SelectedEngraver { get; set; }
        List<ILaser> CO2Lasers { get; }
        List<ILaser> FiberLasers { get; }
        bool HasCO2Laser { get; }
        bool HasFiberLaser { get; }
        List<string> LaserNames { get; }
        int MachineID { get; set; }
        int ImageDensityMinimum { get; }
        int ImageDensityMaximum { get; }

        /// <summary>
        /// Resolution is not fixed: each of these methods takes an image density and returns a
        /// per-inch value for it.
        /// </summary>
        int HorizontalDotsPerInch(int imageDensity);
        int VerticalLinesPerInch(int imageDensity);
        int MaximumHorizontalDotsPerInch { get; }
        int MaximumVerticalLinesPerInch { get; }

        int StepDPI(int imageDensity);
        int StepLPI(int imageDensity);

        int FieldWidthInches { get; }
        int FieldHeightInches { get; }

        bool TopLaserEnabled { get; }
        bool BottomLaserEnabled { get; }
        string PELVEBEXPrintQueue {  get; } 

        List<int> LaserTypeCodes { get; }

        /// <summary>
        /// ToXElement writes a single element, while FromXDocument reads a whole document.
        /// </summary>
        XElement ToXElement();

        void FromXDocument(XDocument elem);
    }
}
