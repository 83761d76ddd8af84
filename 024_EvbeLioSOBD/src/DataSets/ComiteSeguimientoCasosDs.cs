using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ComiteSeguimientoCasosBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ComiteSeguimientoCasosDs : DataSet
    {
        public ComiteSeguimientoCasosDs()
        {
            DataSetName = "ComiteSeguimientoCasosDs";
            Tables.Add("COMITESEGUIMIENTOCASOS_TSS");
            Tables.Add("COMITESEGUIMIENTOCASOSPRE_TSS");
            Tables.Add("COMITESEGUIMIENTOCASOSIMP_TSS");
            Tables.Add("COMITESEGUIMIENTOCASOSCON_TSS");
        }
    }
}
