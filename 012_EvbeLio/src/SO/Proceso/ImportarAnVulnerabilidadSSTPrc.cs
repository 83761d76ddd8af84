using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación del análisis de vulnerabilidad SST desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a
    /// campo y en el orden del archivo, como una fila de AnVulnerabilidad_TSS (Base), AnVulnerabilidadAmen_TSS (Amenazas) o
    /// AnVulnerabilidadParametro_TSS (detalle de la amenaza: el tipo PERSONAS, RECURSOS o SISTEMAS que da Inicializar va delante).
    /// </summary>
    public class ImportarAnVulnerabilidadSSTPrc
    {
        private ImportarArchivoPlano oArchivo;
        private string sTipoDetalle;

        public ImportarAnVulnerabilidadSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion, string TipoDetalle)
        {
            sTipoDetalle = TipoDetalle;
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void EjecutarBase()
        {
            oArchivo.Ejecutar("Análisis Vulnerabilidad SST - Base", Campos => oArchivo.Insertar("AnVulnerabilidad_TSS", Campos));
        }

        public void EjecutarAmenaza()
        {
            oArchivo.Ejecutar("Análisis Vulnerabilidad SST - Amenazas", Campos => oArchivo.Insertar("AnVulnerabilidadAmen_TSS", Campos));
        }

        public void EjecutarAmenazaDetalle()
        {
            oArchivo.Ejecutar("Análisis Vulnerabilidad SST - Amenazas " + sTipoDetalle, Campos =>
            {
                object[] Valores = new object[Campos.Length + 1];
                Valores[0] = sTipoDetalle;
                Campos.CopyTo(Valores, 1);
                oArchivo.Insertar("AnVulnerabilidadParametro_TSS", Valores);
            });
        }
    }
}
