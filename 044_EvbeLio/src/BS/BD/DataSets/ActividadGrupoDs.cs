using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ActividadGrupoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ActividadGrupoDs : DataSet
    {
        public ActividadGrupoDs()
        {
            DataSetName = "ActividadGrupoDs";
            Tables.Add("ActividadGrupoG_TBS");
        }
    }
}
