/*
 * Contract with one method taking an XML parameter string and a transaction flag.
 */
namespace EVROLIN.HG.Proceso
{
    public interface IArchivoImportacion
    {
        void Procesar(string ParamXML, bool FlagTransaccion);
    }
}
