using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de EquipoBD.cs, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class EquipoDs : DataSet
    {
        public EquipoDs()
        {
            DataSetName = "EquipoDs";
            Tables.Add("Equipo_TBS");
        }
    }
}
