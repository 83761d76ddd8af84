using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ActividadTipoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ActividadTipoFltDs : DataSet
    {
        public ActividadTipoFltDs()
        {
            DataSetName = "ActividadTipoFltDs";
            Tables.Add("Filtro");
        }
    }
}
