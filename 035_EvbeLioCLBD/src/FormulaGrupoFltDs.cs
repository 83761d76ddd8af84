using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado FormulaGrupoFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class FormulaGrupoFltDs : DataSet
    {

        public FormulaGrupoFltDs()
        {
            this.DataSetName = "FormulaGrupoFltDs";
        }
    }
}
