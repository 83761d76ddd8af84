/*
 * Each method runs one query on the shared `_FMContexto` context, and no method depends on
 * another. The queries find the latest novelty of type 104 for a beneficiary and a referenced
 * document, and look up an affiliate code. One builds a type 24 beneficiary view model from an
 * affiliate that has labor protection. Others list filter rows for an employee and fetch an
 * affiliate by its document.
 */
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using FendaNo.Comun;

namespace FendaNo.BD.FM
{
    public partial class NovedadBD : BaseBD
    {
        public async Task<Novedad_MFM?> ObtenerNovedadLaboral(string numeroDocBene, decimal codtipodocBene, string numDoccot, decimal codTipodocRef)
        {

            // Matches on both document pairs and novelty type 104. Sorting by `CODNOVEDAD`
            // descending returns the row with the highest code, or null when nothing matches.
            return await _FMContexto.Novedad_MFM.Where(x => x.NUMERODOCUMENTO == numeroDocBene && x.CODTIPODOCUMENTO == codtipodocBene && x.NUMERODOCUMENTOREF == numDoccot && x.CODTIPODOCUMENTOREF == codTipodocRef && x.CODTIPONOVEDAD == 104).OrderByDescending(x => x.CODNOVEDAD).FirstOrDefaultAsync();
        }

        public async Task<decimal> ObtenerCodAfiliado(string numeroDocumento, decimal? codTipoDocumento)
        {

            // When several affiliates share the document, the one with the greatest `ACTIVO` value
            // comes first. When none match, an exception is thrown instead of returning a code.
            var datosAfiliado = await _FMContexto.Afiliado_MFM.Where(x => x.NUMERODOCUMENTO == numeroDocumento && x.CODTIPODOCUMENTO == codTipoDocumento).OrderByDescending(x => x.ACTIVO).FirstOrDefaultAsync();
            if (datosAfiliado == null)
                throw new ApplicationException("La novedad no tiene afiliado asociado");
            return datosAfiliado.CODAFILIADO;
        }

        public async Task<NovedadBeneficiarioViewModel> ObtenerDatosAlFuturo(string numDoc)
        {
            // An affiliate qualifies only if `ESPROTECCIONLABORAL` contains "S", `CODTIPOAFILIADO`
            // is 1 and `ACTIVO` is "0". There is no ordering, so which of several matches is
            // returned is not fixed.
            Afiliado_M datosFuturo = await _FMContexto.Afiliado_M.Where(x => x.NUMERODOCUMENTO == numDoc && x.ESPROTECCIONLABORAL.Contains("S")
                                                                    && x.CODTIPOAFILIADO== 1
                                                                     && x.ACTIVO == "0")
                                                                     .FirstOrDefaultAsync();
            if (datosFuturo == null)
                throw new ApplicationException("El afiliado con documento " + numDoc + " no tiene protección laboral");
            // Copies the affiliate's data and sets novelty type 24, the request date to now and no
            // response date.
            return new NovedadBeneficiarioViewModel
            {
                TIPODOCUMENTO = datosFuturo.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = datosFuturo.NUMERODOCUMENTO,
                NOMBRE1 = datosFuturo.NOMBRE1,
                NOMBRE2 = datosFuturo.NOMBRE2,
                APELLIDO1 = datosFuturo.APELLIDO1,
                APELLIDO2 = datosFuturo.APELLIDO2,
                FECHANACIMIENTO = Convert.ToDateTime(datosFuturo.FECHANACIMIENTO),
                TELEFONO = datosFuturo.TELEFONO,
                CELULAR = datosFuturo.CELULAR,
                DIRECCIONCOMPLETA = datosFuturo.DIRECCION,
                EMAIL = datosFuturo.EMAIL,
                FECHASOLICITUD = DateTime.Now,
                CODAFILIADO = datosFuturo.CODAFILIADO,
                CODENTIDAD = datosFuturo.CODENTIDAD,
                CODTIPONOVEDAD = 24,
                FECHARESPUESTA = null
            };
        }


        public async Task<IEnumerable<NovedadFiltro_MFM>> GetNovedadFiltroGALBEDEXByColab(string codEmpleado)
        {
            // The employee code string is converted to decimal for the comparison. An empty list
            // comes back when no rows match.
            return await _FMContexto.NovedadFiltro_MFM
                                          .Where(x => x.CODEMPLEADO == Convert.ToDecimal(codEmpleado))
                                          .ToListAsync();
        }


        private async Task<Afiliado_M> AfiliadoExiste(string numDoc, decimal codTipoDoc)
        {
            // Returns the first affiliate with that document number and type, or null if none
            // exists.
            return await _FMContexto.Afiliado_M.Where(x => x.NUMERODOCUMENTO == numDoc && x.CODTIPODOCUMENTO == codTipoDoc).FirstOrDefaultAsync();
        }
    }
}
