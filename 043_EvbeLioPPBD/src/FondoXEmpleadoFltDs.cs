using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet de filtro de FondoXEmpleadoBD (campo dsFiltro), en su forma mas simple: sus tablas las crea el llenado (Motor.CargarDatos).
    /// </summary>
    [Serializable]
    public partial class FondoXEmpleadoFltDs : DataSet
    {
        public FondoXEmpleadoFltDs()
        {
            this.DataSetName = "FondoXEmpleadoFltDs";
        }
    }
}
