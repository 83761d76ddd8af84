using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de los grupos de apoyo en emergencias desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (GrupoApEmerDotacion_TSS, GrupoApEmerGrupCiv_TSS, GrupoApEmerRespo_TSS, GrupoApEmergencia_TSS).
    /// </summary>
    public class ImportarGruposApoyoEmergenciaSSTPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarGruposApoyoEmergenciaSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void EjecutarBase()
        {
            oArchivo.Ejecutar("Importar Grupo Apoyo Emergencia - Base", Campos => oArchivo.Insertar("GrupoApEmergencia_TSS", Campos));
        }

        public void EjecutarAgrupaciones()
        {
            oArchivo.Ejecutar("Importar Grupo Apoyo Emergencia - Agrupación", Campos => oArchivo.Insertar("GrupoApEmerGrupCiv_TSS", Campos));
        }

        public void EjecutarDotacion()
        {
            oArchivo.Ejecutar("Importar Grupo Apoyo Emergencia - Dotación", Campos => oArchivo.Insertar("GrupoApEmerDotacion_TSS", Campos));
        }

        public void EjecutarResponsabilidad()
        {
            oArchivo.Ejecutar("Importar Grupo Apoyo Emergencia - Responsabilidad", Campos => oArchivo.Insertar("GrupoApEmerRespo_TSS", Campos));
        }
    }
}
