using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet de filtro de PerfilBD (campo dsFiltro), en su forma mas simple: sus tablas las crea el llenado (Motor.CargarDatos).
    /// </summary>
    [Serializable]
    public partial class PerfilFltDs : DataSet
    {
        public PerfilFltDs()
        {
            this.DataSetName = "PerfilFltDs";
        }
    }
}
