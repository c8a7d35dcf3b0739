/*
 * Renders a sliced 3D model into an EMF file whose comment records carry engraver job commands,
 * then copies that file to the command line's output path. RenderModel drives the whole process:
 * it opens a metafile recorder on a temporary file and writes header commands built from
 * PrintParams. It then adds the engraver model's step resolutions and a pen table, draws the slice
 * polylines, and closes the recorder. Fixed byte ranges are zeroed and the output replaced only
 * after a successful render. Exceptions during rendering are sent as NotificationMessages, which
 * ErrorLogger appends to the error file.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using Import3D.Model;
using System.Collections.Generic;
using Import3D.ViewModel;
using GalaSoft.MvvmLight.Messaging;

namespace Import3D
{
    /// <summary>
    /// The drawing objects exist only during a render; RenderModel's finally block and Dispose both
    /// call DisposeMetafileGraphics, so disposing after a render is harmless.
    /// </summary>
    public sealed class PrintJobView : IDisposable
    {
        /// <summary>
        /// _metafileGraphics records into _metafile; _printJobGraphics draws on a 1x1 bitmap and
        /// only supplies the reference device context the metafile is created against.
        /// </summary>
        Graphics _metafileGraphics;
        Graphics _printJobGraphics;
        Pen _pen;
        Bitmap _printJobBitmap;
        Metafile _metafile;

        readonly string _printFilename;
        readonly ICommandLine _commandLine;
        readonly IEngraver _engraverModel;
        readonly ISliceViewModel _sliceViewModel;

        public PrintJobView(ICommandLine commandLine, IEngraver engraverModel, ISliceViewModel sliceViewModel,
            string modelName, string axisName, double axisValue, string axisUnits)
        {
            _commandLine = commandLine;
            _engraverModel = engraverModel;
            _sliceViewModel = sliceViewModel;

            // The engraver model receives the command-line machine ID here, before RenderModel
            // asks it for step resolutions.
            _engraverModel.MachineID = _commandLine.MachineID;

            // Example: model "Part", axis "Z", value 12.5 and units "mm" give "Part Z 12.50 mm"
            // under a culture using dot decimals; this string becomes the job name.
            _printFilename = String.Format("{0} {1} {2:N2} {3}", modelName, axisName, axisValue, axisUnits);
        }

        void AddBoilerplateCommands(PrintParams pp)
        {
            AddComment("JOBHEADER");
            AddComment("(C) PELVEBEX 2014");
            AddComment("Import3D 15 Dec 2014");

            AddJobNameCommand(pp.JobName);

            AddCustomCommand(string.Format("CENTERIMAGE({0})", pp.CenterImage ? 1 : 0));
            // Only the first eight of the sixteen ColorOrder entries are written.
            AddCustomCommand(string.Format("COLORORDER({0},{1},{2},{3},{4},{5},{6},{7})", pp.ColorOrder[0], pp.ColorOrder[1],
            pp.ColorOrder[2], pp.ColorOrder[3], pp.ColorOrder[4], pp.ColorOrder[5], pp.ColorOrder[6], pp.ColorOrder[7]));
            AddCustomCommand(string.Format("DITHERTYPE({0})", pp.DitherType));
            AddCustomCommand(string.Format("FIELDHEIGHT({0})", pp.FieldHeight));
            AddCustomCommand(string.Format("FIELDWIDTH({0})", pp.FieldWidth));
            AddCustomCommand(string.Format("FIXTUREHEIGHT({0})", pp.FixtureHeight));
            AddCustomCommand(string.Format("FIXTURETYPE({0})", pp.FixtureType));
            AddCustomCommand("FRAMERASTERS(0)");
            AddCustomCommand(string.Format("IMAGEDENSITY({0})", pp.ImageDensity));
            // BLK takes the raster marking adjustment, BLU takes vector marking and RED takes
            // vector cutting.
            AddCustomCommand(string.Format("INTENSITYADJ(BLK={0},BLU={1},RED={2})", pp.RastMarkingAdj, pp.VectMarkingAdj, pp.VectCuttingAdj));
            AddCustomCommand(string.Format("INVERTCOLOR({0})", pp.ColorInverted ? 1 : 0));
            AddCustomCommand(string.Format("LASERWATTS({0},{1},{2})", pp.LaserID1, pp.LaserID2, pp.LaserID3));
            AddCustomCommand(string.Format("MACHINEID({0})", pp.ModelType));
            AddCustomCommand(string.Format("MATERIALCODE({0})", pp.MaterialCode));
            AddCustomCommand(string.Format("MATERIALTHICKNESS({0})", pp.MaterialThickness));
            AddCustomCommand(string.Format("MERGEPAGES({0})", pp.MergePages));
            AddCustomCommand(string.Format("MIRRORPAGE({0})", pp.PageMirrored ? 1 : 0));
            AddCustomCommand(string.Format("PENMODESUPPORT({0})", pp.PenModeSupport));
            // PrintDirection holds a character code, so the default 68 is written as PRINTDIR(D);
            // a value that isn't a valid code point makes ConvertFromUtf32 throw, which ends the
            // render through RenderModel's catch.
            AddCustomCommand(string.Format("PRINTDIR({0})", Char.ConvertFromUtf32((int)pp.PrintDirection)));
            AddCustomCommand(string.Format("PRINTMODE({0})", pp.PrintMode));
            AddCustomCommand(string.Format("PROCESSAIRFLOW({0},{1},{2})", pp.RastMarkingAirAssist, pp.VectMarkingAirAssist, pp.VectCuttingAirAssist));
            AddCustomCommand(string.Format("REDUCTIONMILS({0})", pp.Reduction));
            AddCustomCommand(string.Format("ROTARYDIAMETER({0})", pp.RotaryDiameter));
            AddCustomCommand(string.Format("ROTARYFACTOR({0})", pp.RotationFactor));
            AddCustomCommand(string.Format("ROTARYSTEPS({0})", pp.RotarySteps));
            AddCustomCommand(string.Format("SUPERSPEED({0})", pp.SuperSpeed ? 1 : 0));
            AddCustomCommand(string.Format("TEXTURIZE({0})", pp.TextureScale));
            AddCustomCommand(string.Format("VECTORACCEL({0})", pp.VectorAcceleration));
            AddCustomCommand(string.Format("VECTORCORNERERR({0})", pp.VectorCornerError));
            AddCustomCommand(string.Format("VECTOPT({0})", pp.VectorOptimizer));
            AddCustomCommand(string.Format("VECTORSIMPLIF({0})", pp.VectorSimplification));

            AddCustomCommand("ADOBECROPLINE(0)");
            AddCustomCommand("LASERCALIB(100,100)");
            AddCustomCommand("LLTWEAK(0)");
            AddCustomCommand("MECHTWEAK(0)");
            AddCustomCommand("SPIX(1000)");
            AddCustomCommand("SPIY(2000)");
            AddCustomCommand("USEZPOS(1)");
            AddCustomCommand("VECTOPT(3)");
            AddCustomCommand("VECTSCALEX(10000)");
            AddCustomCommand("VECTSCALEY(10000)");

            AddPowerTableCommand();
            AddPowerTable3DCommand();
        }

        void AddComment(string comment)
        {
            AddCustomCommand("COMMENT(" + comment + ")");
        }

        /// <summary>
        /// Encodes the command as ASCII, turning other characters into '?', and zero-pads to a
        /// multiple of four with at least one terminating zero. "PENCOLOR(1)" (11 bytes) gets 1 pad
        /// byte, "LLTWEAK(0)" (10) gets 2 and "MECHTWEAK(0)" (12) gets a full 4, giving 12, 12 and
        /// 16 bytes.
        /// </summary>
        void AddCustomCommand(string command)
        {
            var commentBytes = System.Text.Encoding.ASCII.GetBytes(command);
            var zeroPadSize = commentBytes.Length % 4 == 0 ? 4 : 4 - (commentBytes.Length % 4);
            var paddedCommentBytes = new byte[commentBytes.Length + zeroPadSize];

            commentBytes.CopyTo(paddedCommentBytes, 0);

            for (var i = commentBytes.Length; i < commentBytes.Length + zeroPadSize; ++i)
            {
                paddedCommentBytes[i] = 0;
            }

            _metafileGraphics.AddMetafileComment(paddedCommentBytes);
        }

        /// <summary>
        /// Unlike the other text commands, the name is encoded as UTF-16. The record is ASCII
        /// "JOBNAMEW()", one zero byte, the UTF-16LE file name and two zero bytes, with no
        /// four-byte padding; "Job" gives 10 + 1 + 6 + 2 = 19 bytes.
        /// </summary>
        void AddJobNameCommand(string filename)
        {
            var commandName = "JOBNAMEW()";

            var commandBytes = System.Text.Encoding.ASCII.GetBytes(commandName);
            // Directory parts are dropped; if nothing remains, no job name command is written.
            var filenameOnly = Path.GetFileName(filename);

            if (String.IsNullOrEmpty(filenameOnly))
            {
                return;
            }

            var filenameBytes = System.Text.Encoding.Unicode.GetBytes(filenameOnly);
            var paddedBytes = new byte[commandBytes.Length + 1 + filenameBytes.Length + 2];

            commandBytes.CopyTo(paddedBytes, 0);
            paddedBytes[commandBytes.Length] = 0;
            filenameBytes.CopyTo(paddedBytes, commandBytes.Length + 1);
            paddedBytes[paddedBytes.Length - 1] = 0;
            paddedBytes[paddedBytes.Length - 2] = 0;

            _metafileGraphics.AddMetafileComment(paddedBytes);
        }

        /// <summary>
        /// Writes 256 little-endian uint entries after "POWERTABLE()" and a zero byte. They ramp
        /// linearly with integer division: entry 1 is 1000/255 = 3, entry 128 is 501 and entry 255
        /// is exactly 1000.
        /// </summary>
        void AddPowerTableCommand()
        {
            var commandName = "POWERTABLE()";
            var commandBytes = System.Text.Encoding.ASCII.GetBytes(commandName);

            var paddedBytes = new byte[commandBytes.Length + 1 + 1024];  // 256 4-byte values

            commandBytes.CopyTo(paddedBytes, 0);
            paddedBytes[commandBytes.Length] = 0;

            for (var i = 0; i <= 255; ++i)
            {
                var powerValue = (uint)(1000 * i) / 255;
                var index = (commandBytes.Length + 1) + i * 4;

                // The bytes are split out explicitly, lowest byte first, so the layout doesn't
                // depend on the machine's byte order.
                paddedBytes[index] = (byte)(powerValue & 0x000000FFU);
                paddedBytes[index + 1] = (byte)((powerValue & 0x0000FF00U) >> 8);
                paddedBytes[index + 2] = (byte)((powerValue & 0x00FF0000U) >> 16);
                paddedBytes[index + 3] = (byte)((powerValue & 0xFF000000U) >> 24);
            }
            _metafileGraphics.AddMetafileComment(paddedBytes);
        }

        /// <summary>
        /// Same layout as the power table but with 16 entries from 0 to 1000: entry 1 is 66, entry
        /// 8 is 533 and entry 15 is 1000.
        /// </summary>
        void AddPowerTable3DCommand()
        {
            var commandName = "POWERTHREEDEE()";
            var commandBytes = System.Text.Encoding.ASCII.GetBytes(commandName);

            var paddedBytes = new byte[commandBytes.Length + 1 + 64];  // 16 4-byte values

            commandBytes.CopyTo(paddedBytes, 0);
            paddedBytes[commandBytes.Length] = 0;

            for (var i = 0; i <= 15; ++i)
            {
                var powerValue = (uint)(1000 * i) / 15;
                var index = (commandBytes.Length + 1) + i * 4;

                paddedBytes[index] = (byte)(powerValue & 0x000000FFU);
                paddedBytes[index + 1] = (byte)((powerValue & 0x0000FF00U) >> 8);
                paddedBytes[index + 2] = (byte)((powerValue & 0x00FF0000U) >> 16);
                paddedBytes[index + 3] = (byte)((powerValue & 0xFF000000U) >> 24);
            }
            _metafileGraphics.AddMetafileComment(paddedBytes);
        }

        /// <summary>
        /// Path.GetTempFileName has already created an empty file at this path, and it is deleted
        /// before the Metafile constructor writes there. The reference DC taken from the bitmap's
        /// Graphics stays held until DisposeMetafileGraphics releases it.
        /// </summary>
        void CreateMetafileGraphics(string filename)
        {
            File.Delete(filename);
            _pen = new Pen(Color.Red, 0.0001f);
            _printJobBitmap = new Bitmap(1, 1);
            _printJobGraphics = Graphics.FromImage(_printJobBitmap);

            var hDC = _printJobGraphics.GetHdc();
            _metafile = new Metafile(filename, hDC, EmfType.EmfOnly);
            _metafileGraphics = Graphics.FromImage(_metafile);
        }

        /// <summary>
        /// Disposes the recording graphics and the metafile first, which completes the file on
        /// disk, then releases the reference DC and frees the bitmap and pen. The null checks and
        /// field resets make repeated calls harmless.
        /// </summary>
        void DisposeMetafileGraphics()
        {
            if (_metafileGraphics != null)
            {
                _metafileGraphics.Dispose();
            }

            if (_metafile != null)
            {
                _metafile.Dispose();
            }

            if (_printJobGraphics != null)
            {
                _printJobGraphics.ReleaseHdc();
            }

            if (_printJobGraphics != null)
            {
                _printJobGraphics.Dispose();
            }

            if (_printJobBitmap != null)
            {
                _printJobBitmap.Dispose();
            }

            if (_pen != null)
            {
                _pen.Dispose();
            }

            _metafileGraphics = null;
            _metafile = null;
            _printJobGraphics = null;
            _printJobGraphics = null;
            _printJobBitmap = null;
            _pen = null;
        }

        public void Dispose()
        {
            DisposeMetafileGraphics();
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns true only when every rendering step succeeded; only then is the file
        /// post-processed and copied over the output path. On failure, the exception message goes
        /// to the messenger, false is returned and the output file is left untouched.
        /// </summary>
        public bool RenderModel()
        {
            var success = false;
            var tempOutputFilename = Path.GetTempFileName();

            try
            {
                CreateMetafileGraphics(tempOutputFilename);

                var modelName = _printFilename;

                if (modelName.Length == 0)
                {
                    modelName = "Imported 3D Job";
                }

                var pp = new PrintParams(modelName);

                // Exceptions from Load, such as a non-numeric pen list entry, land in the catch
                // below.
                pp.Load();
        
                AddBoilerplateCommands(pp);
                _metafileGraphics.ScaleTransform(1.0f, 1.0f);

                // Example: an ImageDensity of 53 gives 5, which is passed to both step resolution
                // queries.
                var imageDensity = (int)pp.ImageDensity - 48;

                AddCustomCommand(String.Format("STEPDPI({0})", _engraverModel.StepDPI(imageDensity)));
                AddCustomCommand(String.Format("STEPLPI({0})", _engraverModel.StepLPI(imageDensity)));

                SetUpCell(pp);

                _sliceViewModel.NormalizePoints();

                foreach (var polyline in _sliceViewModel.PolylinesDeviceUnits)
                {
                    _metafileGraphics.DrawLines(_pen, polyline.ToArray());
                }

                success = true;
            }
            catch (Exception e)
            {
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(e.Message));
            }
            finally
            {
                // This runs on both the success and failure paths, so the metafile is closed
                // before ZeroRegions reopens the file.
                DisposeMetafileGraphics();
            }

            if (success)
            {
                // Each tuple holds an inclusive start and end byte offset: (8, 23) clears 16 bytes
                // and (56, 57) clears 2.
                ZeroRegions(tempOutputFilename, new List<Tuple<int, int>> {
                        Tuple.Create(8, 23),
                        Tuple.Create(24, 39),
                        Tuple.Create(48, 51),
                        Tuple.Create(52, 55),
                        Tuple.Create(56, 57),
                        Tuple.Create(72, 79),
                        Tuple.Create(80, 87),
                        Tuple.Create(88, 107)
                    });

                // These file operations sit outside the try, so I/O errors here propagate to the
                // caller instead of becoming notifications.
                File.Delete(_commandLine.OutputFullFilename);
                File.Copy(tempOutputFilename, _commandLine.OutputFullFilename);
                File.Delete(tempOutputFilename);
            }

            return success;
        }

        /// <summary>
        /// Builds the PENS(8) record: the 7 ASCII bytes "PENS(8)", one zero byte, then eight
        /// 108-byte pen records, 872 bytes in all. Only PenParams 0 through 7 are sent, although
        /// PrintParams holds sixteen.
        /// </summary>
        void SetUpCell(PrintParams pp)
        {
            var commandName = "PENS(8)";
            var commandBytes = System.Text.Encoding.ASCII.GetBytes(commandName);
            // This value is read only to size the buffer; every pen's Bytes has the same length.
            var bytes = pp.PenParams[0].Bytes;

            var paddedBytes = new byte[commandBytes.Length + 1 + 8 * bytes.Length];
            commandBytes.CopyTo(paddedBytes, 0);
            paddedBytes[commandBytes.Length] = 0;

            var index = commandBytes.Length + 1;

            for (var i = 0; i <= 7; ++i)
            {
                bytes = pp.PenParams[i].Bytes;
                // Each record is copied at once, because every Bytes read refills and returns that
                // pen's same buffer.
                bytes.CopyTo(paddedBytes, index);
                index += bytes.Length;
            }

            _metafileGraphics.AddMetafileComment(paddedBytes);

            AddCustomCommand("PENCOLOR(1)");
        }

        /// <summary>
        /// Overwrites the ranges in place; FileMode.Open requires the file to exist, and the length
        /// changes only if a range runs past the end.
        /// </summary>
        void ZeroRegions(string filename, IEnumerable<Tuple<int, int>> regions)
        {
            using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Write))
            {
                foreach (var t in regions)
                {
                    var start = t.Item1;
                    var count = t.Item2 - start + 1;
                    var bytes = new byte[count];

                    fs.Position = start;
                    fs.Write(bytes, 0, count);
                }
            }
        }
    }
}
