/*
 * Contract initialized with a request code, two flags and an SQL query string, and run with or
 * without an argument.
 */
namespace EVROLIN.HG.Proceso
{
    public interface IArchivosPLanosGestorConsulta
    {
        void Ejecutar();
        void Ejecutar(object o);
        void Inicializar(long pCodPeticion, bool CterEspeciales, bool ArchivoBase, string ConsultaSQL);
    }
}
