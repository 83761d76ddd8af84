using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// DataSet tipado de SolicitudBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class GestionarSolicitudDs : DataSet
    {
        public GestionarSolicitudDs()
        {
            DataSetName = "GestionarSolicitudDs";
            Tables.Add("GestionarSolicitud");
        }
    }
}
