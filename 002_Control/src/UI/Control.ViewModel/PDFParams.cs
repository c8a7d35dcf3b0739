/*
 * Adds to the shared PDF/DXF import settings a flag, off by default, for treating all strokes as
 * vectors. The flag is written after the shared keys.
 */
using CommonCS;
using Newtonsoft.Json;


namespace Control.ViewModel
{
    public class PDFParams : PDFDXFParams
    {
        public bool AllStrokesAsVectors
        {
            get
            {
                return allStrokesAsVectors;
            }
            set
            {
                if (Equals(allStrokesAsVectors, value))
                {
                    return;
                }
                allStrokesAsVectors = value;
                RaisePropertyChanged(() => AllStrokesAsVectors);
            }
        }

        public PDFParams(Imported.Model defaultModel)
            : base(defaultModel)
        {
            AllStrokesAsVectors = false;
        }

        /// <summary>
        /// The flag is appended as "1" or "0" after the base keys.
        /// </summary>
        public override void ToKVS(KVS kvs)
        {
            base.ToKVS(kvs);

            kvs.Add("bAllStrokesAsVectors", AllStrokesAsVectors ? "1" : "0");
        }

        private bool allStrokesAsVectors;
    }
}
