/*
 * Persists updates to pension records through the shared _contexto data context. Each method looks
 * up one row by its key with FirstOrDefault, overwrites a few columns with the given values and
 * calls SaveChanges right away, so every call is its own save. Most update methods do nothing when
 * no row matches. Rows come from three tables: private-fund pension lines, pension beneficiaries
 * and the pension benefit itself.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Linq;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionPensionBD : BaseBD
    {
        public void ActualizarPensionFondoDiasDivididos(decimal codPensionFondoPrivado, int diasDivididos)
        {
            // FirstOrDefault yields null when no row has this key, and that case skips the update.
            var registro = _contexto.PensionFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
            if (registro != null)
            {
                // Stores what is left of DIAS after the divided days, not the count passed in:
                // with DIAS 30 and diasDivididos 10, DIASDIVIDIDOS becomes 20.
                registro.DIASDIVIDIDOS = registro.DIAS - diasDivididos;
                _contexto.SaveChanges();
            }
             
        }

        public void ActualizarSuspendido(decimal codPensionBeneficiario, string suspendido)
        {
            var registro = _contexto.PensionBeneficiario.FirstOrDefault(x => x.CODPENSIONBENEFICIARIO == codPensionBeneficiario);
            if (registro != null)
            {
                // The flag is stored exactly as given, so the caller chooses the string values
                // that mean suspended or not.
                registro.SUSPENDIDO = suspendido;
                _contexto.SaveChanges();
            }

        }

        public void ActualizarSuspendidoDocente(decimal codPrestacion, string suspendido)
        {
            // Sets the same kind of flag on the benefit row rather than on a beneficiary row.
            var registro = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (registro != null)
            {
                registro.SUSPENDIDO = suspendido;
                _contexto.SaveChanges();
            }

        }

        public void ActualizarPensionSuspendidoHastaRetiro(decimal codPrestacion, DateTime? fechaEfectividad, string suspendido)
        {
            var registro = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            // Both columns are always overwritten, so a null fechaEfectividad clears any stored
            // date.
            registro.FECHAEFECTIVIDAD = fechaEfectividad;
            registro.SUSPENDIDOHASTARETIRO = suspendido;
            _contexto.SaveChanges();

        }

        public void ActualizarTiempos(decimal codPrestacion, decimal diasCotizados, decimal diasAusencias, decimal diasOtros,
            decimal diasCotizadosTotal, decimal diasAusenciasTotal, decimal diasCetil )
        {
            var registro = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (registro != null)
            {
                // The parameters map to columns in order, though the names differ: diasAusencias
                // goes to DIASAUS and diasOtros to TOTALDIASPRIVADOS.
                registro.DIASCOTIZADOS = diasCotizados;
                registro.DIASAUS = diasAusencias;
                registro.TOTALDIASPRIVADOS = diasOtros;
                registro.DIASCOTIZADOSTOTAL = diasCotizadosTotal;
                registro.DIASAUSTOTAL = diasAusenciasTotal;
                registro.DIASCETIL = diasCetil;
                _contexto.SaveChanges();
            }
        }

        public PensionFondoPrivado_MPE SeleccionarPensionFondoPrivado(decimal codPensionFondoPrivado)
        {
            // Returns null when no row matches, so callers must check the result.
            var registro = _contexto.PensionFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
            return registro;

        }

        /// <summary>
        /// Referencia y vinculación de nómina que el paso a nómina dio a la prestación de pensión.
        /// </summary>
        public void ActualizarReferencia(decimal codPrestacion, string referencia, decimal? numVinculacionRef)
        {
            var registro = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (registro != null)
            {
                registro.REFERENCIA = referencia;
                // A null numVinculacionRef clears the stored link number instead of keeping the
                // old one.
                registro.NUMVINCULACIONREF = numVinculacionRef;
                _contexto.SaveChanges();
            }
        }

        public void ActualizarReferenciaBeneficiario( decimal codPensionBeneficiario, string referencia, decimal? numVinculacionRef)
        {
            // Writes the same two fields as ActualizarReferencia, but on a beneficiary row.
            var registro = _contexto.PensionBeneficiario.FirstOrDefault(x => x.CODPENSIONBENEFICIARIO == codPensionBeneficiario);
            if (registro != null)
            {
                registro.REFERENCIA = referencia;
                registro.NUMVINCULACIONREF = numVinculacionRef;
                _contexto.SaveChanges();
            }

        }
    }
}
