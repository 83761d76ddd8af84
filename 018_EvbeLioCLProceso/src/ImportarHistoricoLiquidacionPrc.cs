using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Importación de los históricos de liquidación (Historicos Liquidacion) desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (Liquidacion_TCL).
    /// </summary>
    public class ImportarHistoricoLiquidacionPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarHistoricoLiquidacionPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void Ejecutar()
        {
            oArchivo.Ejecutar("Historicos Liquidacion", Campos => oArchivo.Insertar("Liquidacion_TCL", Campos));
        }
    }
}
