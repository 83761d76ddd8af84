using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet VariableEsquemaFltDs de VariableEsquemaBD, en su forma mas simple: Motor.CargarDatos le agrega la tabla Filtro.
    /// </summary>
    [Serializable]
    public partial class VariableEsquemaFltDs : DataSet
    {

        public VariableEsquemaFltDs()
        {
            this.DataSetName = "VariableEsquemaFltDs";
        }
    }
}
