using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet de filtro de VacanteTrasladoMasivoBD (campo dsFiltro), en su forma mas simple: sus tablas las crea el llenado (Motor.CargarDatos).
    /// </summary>
    [Serializable]
    public partial class VacanteTrasladoMasivoFltDs : DataSet
    {
        public VacanteTrasladoMasivoFltDs()
        {
            this.DataSetName = "VacanteTrasladoMasivoFltDs";
        }
    }
}
