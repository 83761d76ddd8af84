using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet de filtro de DotacionEntregaBD (campo dsFiltro), en su forma mas simple: sus tablas las crea el llenado (Motor.CargarDatos).
    /// </summary>
    [Serializable]
    public partial class DotacionEntregaFltDs : DataSet
    {
        public DotacionEntregaFltDs()
        {
            this.DataSetName = "DotacionEntregaFltDs";
        }
    }
}
