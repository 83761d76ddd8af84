using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// DataSet tipado de InscripcionActividadBD, InscripcionEquipoBD y PESVBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class InscripcionActividadDs : DataSet
    {
        public InscripcionActividadDs()
        {
            DataSetName = "InscripcionActividadDs";
            Tables.Add("InscripcionActividad");
        }
    }
}
