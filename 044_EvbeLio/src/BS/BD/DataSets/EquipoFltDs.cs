using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de EquipoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class EquipoFltDs : DataSet
    {
        public EquipoFltDs()
        {
            DataSetName = "EquipoFltDs";
            Tables.Add("Filtro");
        }
    }
}
