/*
 * Each Ejecutar method imports the file prepared by Inicializar into one inspection table through
 * a shared ImportarArchivoPlano, so Inicializar must run first. The string passed with the table
 * becomes the Item in the audit entries of the run. Lines are not checked here: whatever Insertar
 * or the database rejects, such as a field count not matching the table, is written as that line's
 * failure in the result file.
 */
using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de las inspecciones de seguridad SST desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (InspecSeguridadBotiquin_TSS, InspecSeguridadCondicion_TSS, InspecSeguridadExtintor_TSS, InspeccionSeguridaGabinete_TSS, InspeccionSeguridadBrigada_TSS, InspeccionSeguridadCamilla_TSS, InspeccionSeguridadCopasst_TSS, InspeccionSeguridadEPP_TSS, InspeccionSeguridadRealiza_TSS, InspeccionSeguridad_TSS).
    /// </summary>
    public class ImportarInspeccionSSTPrc
    {
        /// <summary>
        /// Reader and inserter shared by all the Ejecutar methods; it holds the file path and
        /// request set by Inicializar.
        /// </summary>
        private ImportarArchivoPlano oArchivo;

        public ImportarInspeccionSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        /// <summary>
        /// Marks the request in process and downloads the file; after this, one Ejecutar method
        /// processes it and marks the request finished.
        /// </summary>
        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        /// <summary>
        /// Campos is a string[] passed to a params object[], so C# uses the array itself, and each
        /// field becomes one column value in file order.
        /// </summary>
        public void EjecutarBase()
        {
            oArchivo.Ejecutar("Inspección SST - Base", Campos => oArchivo.Insertar("InspeccionSeguridad_TSS", Campos));
        }

        public void EjecutarCondicion()
        {
            oArchivo.Ejecutar("Inspección SST - Condición", Campos => oArchivo.Insertar("InspecSeguridadCondicion_TSS", Campos));
        }

        public void EjecutarEPP()
        {
            oArchivo.Ejecutar("Inspección SST - EPP", Campos => oArchivo.Insertar("InspeccionSeguridadEPP_TSS", Campos));
        }

        public void EjecutarExtintor()
        {
            oArchivo.Ejecutar("Inspección SST - Extintor", Campos => oArchivo.Insertar("InspecSeguridadExtintor_TSS", Campos));
        }

        public void EjecutarGabinete()
        {
            oArchivo.Ejecutar("Inspección SST - Gabinete", Campos => oArchivo.Insertar("InspeccionSeguridaGabinete_TSS", Campos));
        }

        public void EjecutarBotiquin()
        {
            oArchivo.Ejecutar("Inspección SST - Botiquín", Campos => oArchivo.Insertar("InspecSeguridadBotiquin_TSS", Campos));
        }

        public void EjecutarCamilla()
        {
            oArchivo.Ejecutar("Inspección SST - Camilla", Campos => oArchivo.Insertar("InspeccionSeguridadCamilla_TSS", Campos));
        }

        public void EjecutarPersonasRealiza()
        {
            oArchivo.Ejecutar("Inspección SST - Personas Real", Campos => oArchivo.Insertar("InspeccionSeguridadRealiza_TSS", Campos));
        }

        public void EjecutarPersonasCopasst()
        {
            oArchivo.Ejecutar("Inspección SST - Personas COPA", Campos => oArchivo.Insertar("InspeccionSeguridadCopasst_TSS", Campos));
        }

        public void EjecutarPersonasBrigada()
        {
            oArchivo.Ejecutar("Inspección SST - Personas Brig", Campos => oArchivo.Insertar("InspeccionSeguridadBrigada_TSS", Campos));
        }
    }
}
