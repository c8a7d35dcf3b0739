/*
 * Holds a serial number being edited as three parts, validates each for the view, and tracks
 * whether writing it to the connected machine succeeded. Each part setter re-raises Raw,
 * Formatted, CanWrite and that part's validity and brush, because these are computed on demand
 * from the parts. Update is fed the serial the machine reports: it fills the parts from it while
 * they are blank or all zeros. While WritingState is Writing, it marks success when the report
 * matches Formatted, or failure after 5 seconds.
 */
using CommonCS;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Linq;
using System.Windows.Media;

namespace Control.ViewModel
{
    public class SerialNumberVM : WriterVM
    {
        string part1;
        string part2;
        string part3;

        /// <summary>
        /// First part of the serial number: 1 to 10 letters or digits, padded with X to 10 characters, followed by two parts of 6 characters each.
        /// </summary>
        public string Part1
        {
            get { return part1; }
            set
            {
                if (string.Equals(part1, value, StringComparison.Ordinal)) return;
                part1 = value;
                RaisePropertyChanged(() => Raw);
                RaisePropertyChanged(() => Formatted);
                RaisePropertyChanged(() => CanWrite);
                RaisePropertyChanged(() => Part1Valid);
                RaisePropertyChanged(() => Part1ValidationBrush);

                RaisePropertyChanged(() => Part1);
            }
        }

        public string Part2
        {
            get { return part2; }
            set
            {
                if (string.Equals(part2, value, StringComparison.Ordinal)) return;
                part2 = value;
                RaisePropertyChanged(() => Raw);
                RaisePropertyChanged(() => Formatted);
                RaisePropertyChanged(() => CanWrite);
                RaisePropertyChanged(() => Part2Valid);
                RaisePropertyChanged(() => Part2ValidationBrush);

                RaisePropertyChanged(() => Part2);
            }
        }

        public string Part3
        {
            get { return part3; }
            set
            {
                if (string.Equals(part3, value, StringComparison.Ordinal)) return;
                part3 = value;
                RaisePropertyChanged(() => Raw);
                RaisePropertyChanged(() => Formatted);
                RaisePropertyChanged(() => CanWrite);
                RaisePropertyChanged(() => Part3Valid);
                RaisePropertyChanged(() => Part3ValidationBrush);

                RaisePropertyChanged(() => Part3);
            }
        }

        /// <summary>
        /// Reset leaves all three parts as empty strings, which the Length and All checks in the
        /// getters rely on.
        /// </summary>
        public SerialNumberVM(){Reset();}

        public void Reset()
        {
            Part1 = Part2 = Part3 = string.Empty;
            WritingState = State.Initial;
        }

        /// <summary>
        /// Raw is the unseparated form and Formatted the dashed one; both pad Part1 with 'X' using
        /// cu.Limit(10 - Part1.Length, 0, 10) as the count, so a 4-character Part1 asks for 6.
        /// </summary>
        public string Raw { get { return Part1 + new string('X', cu.Limit(10 - Part1.Length, 0, 10)) + Part2 + Part3; } }

        public string Formatted { get { return Part1 + new string('X', cu.Limit(10 - Part1.Length, 0, 10)) + "-" + Part2 + "-" + Part3; } }

        public bool Part1Valid
        {
            // char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII.
            get { return Part1.Length >= 1 && Part1.Length <= 10 && Part1.All(char.IsLetterOrDigit); }
        }

        public Brush Part1ValidationBrush
        {
            get { return Part1Valid ? Brushes.Green : Brushes.Red; }
        }


        public bool Part2Valid
        {
            get { return Part2.Length == 6 && Part2.All(char.IsLetterOrDigit); }
        }

        public Brush Part2ValidationBrush
        {
            get { return Part2Valid ? Brushes.Green : Brushes.Red; }
        }

        public bool Part3Valid
        {
            get { return Part3.Length == 6 && Part3.All(char.IsLetterOrDigit); }
        }

        public Brush Part3ValidationBrush
        {
            get { return Part3Valid ? Brushes.Green : Brushes.Red; }
        }

        public bool CanWrite
        {
            get
            {
                return
                    Part1Valid &&
                    Part2Valid &&
                    Part3Valid &&
                    WritingState != State.Writing &&
                    Formatted != Server.ConnectedMachine.SerialNumber;
            }
        }

        public void SetFormatted(string serial)
        {
            // Splits on '-' or space and drops empty pieces, so "AB12XXXXXX-123456-654321" and the
            // same with spaces give equal parts; pieces past the third are ignored and missing
            // ones become empty.
            var parts = serial.Split(new[] { '-', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Part1 = parts.Length >= 1 ? parts[0] : string.Empty;
            Part2 = parts.Length >= 2 ? parts[1] : string.Empty;
            Part3 = parts.Length >= 3 ? parts[2] : string.Empty;
        }

        public void Update(string serialFormatted)
        {
            if(string.IsNullOrEmpty(serialFormatted)) return;
            // Parts are overwritten from the machine only while the user has entered nothing or
            // only zeros, so an edit in progress is not replaced. All returns true for an empty
            // string, so an empty part passes the zero test.
            if ((String.IsNullOrEmpty(Part1) && string.IsNullOrEmpty(Part2) && string.IsNullOrEmpty(Part3))
                || Part1.All(ch => ch == '0') && Part2.All(ch => ch == '0') && Part3.All(ch => ch == '0'))
            {
                SetFormatted(serialFormatted);
            }
            switch (WritingState)
            {
                case State.Initial:
                    break;
                case State.Writing:
                    // Success needs the reported serial to equal Formatted exactly, including the
                    // X padding and dashes.
                    if (serialFormatted == Formatted)
                    {
                        WritingState = State.WriteSucceeded;
                    }
                    else if (sinceWritingStarted.ElapsedMilliseconds > 5000)
                    {
                        WritingState = State.WriteFailed;
                    }
                    break;
                default:
                    // For any other state the write timer is stopped.
                    sinceWritingStarted.Stop();
                    break;
            }
        }
    }
}
