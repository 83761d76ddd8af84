/*
 * Contract initialized with a request code and XML parameters, and run with or without an
 * argument.
 */
namespace EVROLIN.HG.Proceso
{
    public interface IProceso
    {
        void Ejecutar();
        void Ejecutar(object o);
        void Inicializar(long pCodPeticion, string ParamXML);
    }
}
