using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado FormulaFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class FormulaFltDs : DataSet
    {

        public FormulaFltDs()
        {
            this.DataSetName = "FormulaFltDs";
        }
    }
}
