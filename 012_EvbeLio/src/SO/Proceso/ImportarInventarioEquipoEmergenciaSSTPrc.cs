using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de el inventario de equipos de emergencia desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (InventarioEqEmergenciaDet_TSS, InventarioEqEmergencia_TSS).
    /// </summary>
    public class ImportarInventarioEquipoEmergenciaSSTPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarInventarioEquipoEmergenciaSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void EjecutarBase()
        {
            oArchivo.Ejecutar("Importar Inventario Equipo Emergencia - Base", Campos => oArchivo.Insertar("InventarioEqEmergencia_TSS", Campos));
        }

        public void EjecutarEquipos()
        {
            oArchivo.Ejecutar("Importar Inventario Equipo Emergencia - Equipo", Campos => oArchivo.Insertar("InventarioEqEmergenciaDet_TSS", Campos));
        }
    }
}
