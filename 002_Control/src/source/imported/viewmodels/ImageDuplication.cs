using CommonCS;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Control.ViewModel
{
    /// <summary>
    /// message server about image refreshed - message includes image info
    /// </summary>
    public class ImageDuplication : ViewModelBaseApp, IEquatable<ImageDuplication>
    {
        private int rows;                // row height (Y)
        private int cols;                // row width (X)
        private double fieldWidthInches, fieldHeightInches;  // field size used (on the machine)
        private HashSet<PointT<int>> deletedTiles; // which tiles are deleted?
        private double gapXInches, gapYInches; // gap between images, X and Y

        /// <summary>
        /// Compared by value, not reference, because == calls Equals.
        /// </summary>
        private static readonly ImageDuplication sDefaultDup = new ImageDuplication(); 

        // Number of rows of images to cut.  Less one, and that is how much they overlap.
        // As few as 1, no upper limit.
        public int Rows
        {
            get { return rows; }
            set
            {
                if (rows == value)
                    return;

                rows = value;
                // Tile coordinates are (col, row) in the old grid, so a shape change drops every
                // deleted tile.
                DeletedTiles.Clear();

                SetChanged();

                RaisePropertyChanged("Rows");
            }
        }

        // Number of columns of images to cut. Less one, and that is how much they overlap.
        // As few as 1, no upper limit.
        public int Cols
        {
            get { return cols; }
            set
            {
                if (cols == value)
                    return;

                cols = value;
                DeletedTiles.Clear();

                SetChanged();

                RaisePropertyChanged("Cols");
            }
        }

        // Gap of clear air between columns
        public double GapXInches
        {
            get { return gapXInches; }

            set
            {
                if (gapXInches == value)
                    return;

                gapXInches = value;
                // GapX is derived from GapXInches, so bindings on both names must refresh.
                RaisePropertyChanged("GapX");   // undo/redo ok
                RaisePropertyChanged("GapXInches");
                SetChanged(); // rendered image is WRONG now
            }
        }

        // Gap of clear air between rows
        public double GapYInches
        {
            get { return gapYInches; }

            set
            {
                if (gapYInches == value)
                    return;

                gapYInches = value;
                RaisePropertyChanged("GapY");   // undo/redo ok
                RaisePropertyChanged("GapYInches");

                SetChanged(); // rendered image is WRONG now
            }
        }

        // gap between images X in current units in whatever... the user may prefer
        [ShouldRefreshOnUnitsChange]
        public double GapX
        {
            get { return Server.SystemSettings.InchesToCurrentUnits(GapXInches); }
            set
            {
                // Compared in current units, after conversion from inches.
                if (object.Equals(GapX, value))
                    return;

                GapXInches = Server.SystemSettings.CurrentUnitsToInches(value);
                RaisePropertyChanged("GapX");
            }
        }

        // gap between images Y in current units in whatever... the user may prefer
        [ShouldRefreshOnUnitsChange]
        public double GapY
        {
            get { return Server.SystemSettings.InchesToCurrentUnits(GapYInches); }
            set
            {
                if (object.Equals(GapY, value))
                    return;

                GapYInches = Server.SystemSettings.CurrentUnitsToInches(value);
                RaisePropertyChanged("GapY");
            }
        }

        // units for Gap X/Y
        [ShouldRefreshOnUnitsChange]
        public bool IsMetric
        {
            get { return Server.SystemSettings.Metric; }
        }

        // units for Gap X/Y
        [ShouldRefreshOnUnitsChange]
        public string UnitsText
        {
            get { return Server.SystemSettings.UnitsText; }
        }

        // field width used by the machine
        public double FieldWidthInches
        {
            get { return fieldWidthInches; }
            set
            {
                if (object.Equals(fieldWidthInches, value))
                    return;

                fieldWidthInches = value;
                RaisePropertyChanged("FieldWidthInches");
            }
        }

        // field height used by the machine
        public double FieldHeightInches
        {
            get { return fieldHeightInches; }
            set
            {
                if (object.Equals(fieldHeightInches, value))
                    return;

                fieldHeightInches = value;
                RaisePropertyChanged("FieldHeightInches");
            }
        }

        // Collection of deleted tiles.  We don't do any bounds checking...
        // the server will just use what is there.  part of us thinks that is WRONG...
        public HashSet<PointT<int>> DeletedTiles
        {
            get { return deletedTiles; }
            private set
            {
                if (deletedTiles == value)
                    return;

                deletedTiles = value;
                RaisePropertyChanged("DeletedTiles");
            }
        }

        /// <summary>
        /// Starts true so the first CheckAndResetChanged after construction reports a change.
        /// </summary>
        private bool bChanged = true; // don't want messages all the time... roll our own INotifyPropertyChanged...

        public ImageDuplication()
        {
            FieldWidthInches = 24;
            FieldHeightInches = 16;
            DeletedTiles = new HashSet<PointT<int>>();
            Clear();
        }

        internal void Clear()
        {
            // == is value equality here. Any instance already equal to the defaults returns
            // without calling SetChanged.
            if (this == sDefaultDup)
                return;

            Rows = Cols = 1;
            // 100/1000.0 is 0.1 inch, serialized as 100.
            GapXInches = GapYInches = 100/1000.0;
            if (DeletedTiles.Any())
            {
                DeletedTiles.Clear();
                RaisePropertyChanged("DeletedTiles");
            }

            SetChanged();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            //Rows, cols, gapX in thousandths of an inch, gapY in thousandths of an inch, field width in thousandths of an inch, field height in thousandths of an inch
            sb.Append(string.Format("{0},{1},{2},{3},{4},{5}", Rows, Cols, (uint)Math.Round(GapXInches*1000), (uint)Math.Round(GapYInches*1000), Math.Round(FieldWidthInches*1000), Math.Round(FieldHeightInches*1000)));

            // Row-major and 1-based. Parse walks the flags in this same order starting at index 6,
            // so the two must stay in step.
            for (int row = 1; row <= Rows; row++)
            {
                for (int col = 1; col <= Cols; col++)
                {
                    // I would rather have this string be reasonably human somehow (0 if deleted?)...
                    // but I am just going to match the old-old-school client so that everything keeps working.
                    // so we store a 1 if we do NOT want to delete.  Ugh.
                    sb.Append(DeletedTiles.Contains(new PointT<int>(col, row)) ? ",0" : ",1");
                }
            }
        
            return sb.ToString();
        }

        public static ImageDuplication Parse(string s)
        {
            // Starts from constructor values: 1x1, 0.1" gaps, 24x16 field. A null or empty string
            // returns exactly that.
            var id = new ImageDuplication();

            // null, empty, or okay
            if (TextUtilities.IsNullOrEmpty(s))
                return id;

            // Commas and spaces both separate values, and empty entries are dropped, so "2, 3" and
            // "2,,3" yield the same parts.
            var parts = s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // With fewer than 4 parts, every header value keeps its default. With 4 or 5 parts,
            // the field size stays 24x16.
            if (parts.Length >= 4)
            {
                // Setting Rows and Cols clears DeletedTiles, so tiles must be added after these
                // lines.
                id.Rows = TextUtilities.Parse(parts[0], 1);
                id.Cols = TextUtilities.Parse(parts[1], 1);
                // Thousandths of an inch to inches: "100" becomes 0.1.
                id.GapXInches = TextUtilities.Parse(parts[2], 0u) / 1000.0;
                id.GapYInches = TextUtilities.Parse(parts[3], 0u) / 1000.0;
                if (parts.Length >= 6)
                {
                    id.FieldWidthInches = TextUtilities.Parse(parts[4], 1u) / 1000.0;
                    id.FieldHeightInches = TextUtilities.Parse(parts[5], 1u) / 1000.0;
                }
            }

            // this string holds the value we are sending/receiving
            // note 1 = do not delete, 0 = delete.  Ugh.
            id.DeletedTiles.Clear();
            int col = 1;
            int row = 1;

            // 0 = deleted, 1 = not deleted.  I can't seem to change this...
            for (int i = 6; i < parts.Length; i++)
            {

                uint n = 0;
                // Only a value that parses as 0 marks a deletion. Any other number or unparsable
                // text counts as kept.
                if (uint.TryParse(parts[i], out n) && n == 0)
                {
                    id.DeletedTiles.Add(new PointT<int>(col, row));
                }

                // Flags wrap after id.Cols, so a string with the wrong column count shifts every
                // later tile.
                if (++col > id.Cols)
                {
                    row++;
                    col = 1;
                }
            }

            return id;
        }

        /// <summary>
        /// Copy values from a given instance.
        /// </summary>
        /// <param name="o">Copy from this instance.</param>
        /// <returns>True if there was change, false otherwise.</returns>
        public bool CopyFrom(ImageDuplication o)
        {
            // == compares by value but ignores field size, which is why field size is checked
            // separately. Returns false only when nothing differs.
            if (this == o && FieldWidthInches == o.FieldWidthInches && FieldHeightInches == o.FieldHeightInches)
            {
                return false;
            }

            // Rows and Cols setters clear DeletedTiles when they change. The tile merge below
            // rebuilds the set afterwards.
            Rows = o.Rows;
            Cols = o.Cols;
            GapXInches = o.GapXInches;
            GapYInches = o.GapYInches;
            FieldWidthInches = o.FieldWidthInches;
            FieldHeightInches = o.FieldHeightInches;

            // SequenceEqual depends on enumeration order, so equal sets can still take this
            // branch. The result is the same set either way.
            if (!DeletedTiles.SequenceEqual(o.DeletedTiles))
            {
                // Removing then unioning leaves DeletedTiles equal to o's set while keeping the
                // same instance that bindings hold.
                DeletedTiles.RemoveWhere(i => !o.DeletedTiles.Contains(i));
                DeletedTiles.UnionWith(o.DeletedTiles);
                RaisePropertyChanged("DeletedTiles");
            }

            SetChanged();
            return true;
        }

        public bool Equals(ImageDuplication other)
        {
            if (ReferenceEquals(other, null))
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Field width and height are not compared, so instances differing only in field size
            // are equal.
            return Rows == other.Rows && Cols == other.Cols &&
                GapXInches == other.GapXInches && GapYInches == other.GapYInches &&
                DeletedTiles.SetEquals(other.DeletedTiles);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

         if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != this.GetType())
                return false;

            return Equals((ImageDuplication) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // DeletedTiles is left out and gaps are truncated to thousandths. Equal instances
                // still hash alike. The hash changes when these properties change.
                int hashCode = (Rows*397);
                hashCode = (hashCode ^ Cols) *397;
                hashCode = (hashCode ^ (int)(GapXInches * 1000)) * 397; // I don't really want these in here, they just change... but whatever
                return (hashCode ^ (int)(GapYInches * 1000));
            }
        }

        public static bool operator ==(ImageDuplication left, ImageDuplication right)
        {
            // object.Equals handles null and same-reference first, then calls Equals(object), so
            // == is value equality.
            return Equals(left, right);
        }

        public static bool operator !=(ImageDuplication left, ImageDuplication right)
        {
            return !Equals(left, right);
        }

        public void SetChanged()
        {
            bChanged = true;
        }

        public bool CheckAndResetChanged()
        {
            // Reading clears the flag. A second call returns false until the next SetChanged.
            var rc = bChanged;
            bChanged = false;
            return rc;
        }

        public void ToggleDeleted(int col, int row)
        {
            // Out-of-range tiles are ignored, and so is a 1x1 grid, which keeps its only tile from
            // being deleted.
            if (row < 1 || row > Rows || col < 1 || col > Cols || (Cols == 1 && Rows == 1))
                return;

            var tp = new PointT<int>(col, row);
            if( DeletedTiles.Contains(tp))
                DeletedTiles.Remove(tp);
            else
                DeletedTiles.Add(tp);
            
            SetChanged();
        }
    }
}
