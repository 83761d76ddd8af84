/*
 * Data-access helpers on the shared _fmContexto: two methods find a single record by key fields,
 * change one value and save, one reads a monthly payment, and one builds an affiliate in memory.
 * No method reports whether a record was found, so callers cannot tell a missing row from a
 * successful update.
 */
using System;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.FM;
using Oracle.ManagedDataAccess.Client;
using System.Data.SqlClient;
using FendaNo.Modelo;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Modelo.Pensionado;
using Newtonsoft.Json.Linq;

namespace FendaNo.BD.FM
{
    public partial class PadreCotizanteBD : BaseBD
    {
        public async Task AprobarEstadoPagoMensual(decimal codNovedad, string numeroDocumento, string periodoPago, decimal consecutivo)
        {
            // Matches on all four keys; if several rows match, only the first one returned is
            // updated, and the lookup runs synchronously before the awaited save.
            var modelo = _fmContexto.MensualidadPago_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad 
                                                            && x.NUMERODOCUMENTOPADRECOT == numeroDocumento 
                                                            && x.CONSECUTIVO == consecutivo
                                                            && x.PERIODOPAGO == periodoPago);

            // When no row matches, the method finishes without error and nothing is saved.
            if(modelo != null)
            {
                modelo.CODESTADOPAGO = 2;
                modelo.OBSERVACIONDEVOLUCION = modelo.OBSERVACIONDEVOLUCION;
                modelo.CODMOTIVODEVOLUCION = modelo.CODMOTIVODEVOLUCION;
                await _fmContexto.SaveChangesAsync();
            }
        }

        
        public MensualidadPago_MFM SeleccionarMensualidadPago(decimal codNovedad, decimal consecutivo, string periodoPago)
        {
            // Unlike the approval lookup, this does not filter by document number, so rows from
            // different documents sharing these three keys can match; returns null when none does.
            return _fmContexto.MensualidadPago_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad
                                                            && x.CONSECUTIVO == consecutivo
                                                            && x.PERIODOPAGO == periodoPago);
        }
        
        public async Task GestionarFechaEfectividad(decimal codNovedad, System.DateTime fechaEfectiva)
        {
            var modelo = await _fmContexto.NovedadPadreCotizante_MFM.FirstOrDefaultAsync(x => x.CODNOVEDAD == codNovedad);

            // A missing novelty is ignored silently rather than raising an error.
            if(modelo!=null)
            {
                modelo.FECHAEFECTIVA = fechaEfectiva;
                 await _fmContexto.SaveChangesAsync();
            }
        }

        public Afiliado_MFM ObtenerNuevoAfiliado(Afiliado_MFM afiliadoBen, Novedad_MFM novedad)
        {
            // The affiliate is only built, not added to the context or saved, so the caller must
            // persist it. CODTIPOAFILIADO.Value throws InvalidOperationException when the novelty
            // has no affiliate type. Affiliation date is taken from the local clock.
            var nuevoAfiliado = new Afiliado_MFM
            {
               CODTIPOAFILIADO = novedad.CODTIPOAFILIADO.Value,
               CODTIPODOCUMENTO = afiliadoBen.CODTIPODOCUMENTO,
               NUMERODOCUMENTO = afiliadoBen.NUMERODOCUMENTO,
               ACTIVO = "1",
               FECHANACIMIENTO = afiliadoBen.FECHANACIMIENTO,
               CODCIUDADNACIMIENTO = afiliadoBen.CODCIUDADNACIMIENTO,
               CODPARENTESCO = afiliadoBen.CODPARENTESCO,
               TELEFONO = afiliadoBen.TELEFONO,
               CELULAR = afiliadoBen.CELULAR,
               DIRECCION = afiliadoBen.DIRECCION,
               GRUPOSANGUINEO = afiliadoBen.GRUPOSANGUINEO,
               CODCIUDADRESIDENCIA = afiliadoBen.CODCIUDADRESIDENCIA,
               EMAIL = afiliadoBen.EMAIL,
               NOMBRE1 = afiliadoBen.NOMBRE1,
               NOMBRE2 = afiliadoBen.NOMBRE2,
               APELLIDO1 = afiliadoBen.APELLIDO1,
               APELLIDO2 = afiliadoBen.APELLIDO2,
               CODESTADOCIVIL = afiliadoBen.CODESTADOCIVIL,
               CODSEXO = afiliadoBen.CODSEXO,
               CODTIPODISCAPACIDAD = afiliadoBen.CODTIPODISCAPACIDAD,
               CODGRADODISCAPACIDAD = afiliadoBen.CODGRADODISCAPACIDAD,
               CODAFILIADOREF = afiliadoBen.CODAFILIADOREF,
               FECHAAFILIACION = DateTime.Now,
               CODENTIDAD = afiliadoBen.CODENTIDAD
            };

            return nuevoAfiliado;
        }
    }
}
