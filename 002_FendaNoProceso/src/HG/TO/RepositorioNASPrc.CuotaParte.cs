using FendaNo.Comun;
using System.IO;

namespace FendaNo.Proceso.HG.TO
{
    public partial class RepositorioNASPrc
    {
        /// <summary>
        /// Support of a cuota parte: one folder per fund, {prestacionCarpeta}\{codPrestacion}\{carpeta}\{codFondo}
        /// (the logic of EvbeLio.PE.Proceso's PrestacionDocumentoNasPrc.DescargarDocumentoCuotaParte; PE Pension and
        /// PrestacionOT controllers call it).
        /// </summary>
        public Stream DescargarDocumentoCuotaParte(decimal codPrestacion, decimal codFondo, string prestacionCarpeta, EnumPECarpeta carpeta, string nombreArchivo)
        {
            return DescargarDocumento($"{prestacionCarpeta}\\{codPrestacion}\\{carpeta}\\{codFondo}", nombreArchivo);
        }
    }
}
