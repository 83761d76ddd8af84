/*
 * Shared enumerations; enumDP uses powers of two, so its values can be combined bitwise.
 */
namespace EVROLIN.HG.Proceso
{
    public enum enumDP { CRYSTAL = 1, SPCRYSTAL = 2, DB = 4, SPDBPREP = 8 };

    public enum enumModoInsercion { Begin, End };

    public enum ModoComentarioXml { Begin, End };

    public enum enumTipoArchivo { Xml, Datos, xlsx }
}
