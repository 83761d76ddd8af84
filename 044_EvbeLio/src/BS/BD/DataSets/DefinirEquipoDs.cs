using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de DefinirEquipoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class DefinirEquipoDs : DataSet
    {
        public DefinirEquipoDs()
        {
            DataSetName = "DefinirEquipoDs";
            Tables.Add("DefinirEquipoG_TBS");
        }
    }
}
