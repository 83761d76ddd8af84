using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado FuncionParamDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class FuncionParamDs : DataSet
    {

        public FuncionParamDs()
        {
            this.DataSetName = "FuncionParamDs";
        }
    }
}
