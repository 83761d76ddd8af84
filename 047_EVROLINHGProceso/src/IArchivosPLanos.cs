/*
 * Contract initialized with XML parameters, a request code and two flags, and run with or without
 * an argument.
 */
namespace EVROLIN.HG.Proceso
{
    public interface IArchivosPLanos
    {
        void Ejecutar();
        void Ejecutar(object o);
        void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase);
    }
}
