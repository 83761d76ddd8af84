using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de las condiciones de salud SST desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (CondicionSaludAntecedente_TSS, CondicionesSaludDx_TSS, CondicionesSaludReco_TSS, CondicionesSalud_TSS).
    /// </summary>
    public class ImportarCondicionesSaludSSTPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarCondicionesSaludSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void EjecutarBase()
        {
            oArchivo.Ejecutar("Importar Condición Salud SST - Base", Campos => oArchivo.Insertar("CondicionesSalud_TSS", Campos));
        }

        public void EjecutarAntecedentes()
        {
            oArchivo.Ejecutar("Importar Condición Salud SST - Antecedentes", Campos => oArchivo.Insertar("CondicionSaludAntecedente_TSS", Campos));
        }

        public void EjecutarDiagnostico()
        {
            oArchivo.Ejecutar("Importar Condición Salud SST - Diagnóstico", Campos => oArchivo.Insertar("CondicionesSaludDx_TSS", Campos));
        }

        public void EjecutarRecomendaciones()
        {
            oArchivo.Ejecutar("Importar Condición Salud SST - Recomendaciones", Campos => oArchivo.Insertar("CondicionesSaludReco_TSS", Campos));
        }
    }
}
