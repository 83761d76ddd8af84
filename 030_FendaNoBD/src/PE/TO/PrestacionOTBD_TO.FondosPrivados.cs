/*
 * Reads and writes records tied to a benefit code through the shared context _peContexto. One
 * method copies reference data from a response object onto one of three entity sets, chosen by a
 * type code. Others insert and delete beneficiary rows, insert and list private-fund periods, and
 * recompute a period's split days. Each write method calls SaveChanges itself, so every call
 * commits on its own. New keys come from the table's current maximum plus one, not from a database
 * sequence.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE.TO
{
    public partial class PrestacionOTBD_TO : BaseBD
    {
        /// <summary>
        /// Copies the reference fields of respuesta onto the row whose CODPRESTACION matches, in
        /// the set chosen by Tipo. The row must exist: with no match, FirstOrDefault yields null
        /// and the first assignment throws. The PEN branch copies the most fields: status,
        /// effectiveness, resolution and prescription values on top of the settlement, notice and
        /// payment fields the other two branches share.
        /// </summary>
        public void ActualizarRadicadosRefOT(PrestacionOTData_M_TO respuesta)
        {
            // Exact, case-sensitive match. A Tipo other than PEN, AUX or CES changes no row, but
            // SaveChanges still runs for whatever else the context is tracking.
            if(respuesta.Tipo == "PEN")
            {
                var pen = _peContexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == respuesta.CodPrestacion);

                pen.CODPRESTACIONREF = respuesta.CodPrestacionRef;
                pen.NUMERORADICADOREF = respuesta.NumRadicado;
                pen.FECHARADICADOREF = respuesta.FechaRadicado;
                pen.NUMEROACTOREF = respuesta.NumActo;
                pen.FECHAACTOREF = respuesta.FechaActo;
                pen.FECHANOTIFICACIONREF = respuesta.FechaNotificacion;
                pen.FECHAPAGOREF = respuesta.FechaPago;
                pen.VALORPAGOREF = respuesta.ValorPago;
                // FECHASTATUS, VALORMESADASTATUS, FECHAEFECTIVIDAD and VALORMESADA take the
                // non-Ref response values. The REF columns below take the separate *Ref
                // properties, so the two groups must not be swapped.
                pen.FECHASTATUS = respuesta.FechaStatus;
                pen.VALORMESADASTATUS = respuesta.ValorMesadaStatus;
                pen.FECHAEFECTIVIDAD = respuesta.FechaEfectividad;
                pen.VALORMESADA = respuesta.ValorMesadaEfectividad;
                pen.FECHARESOLUCIONREF = respuesta.FechaResolucion;
                pen.NUMRESOLUCIONREF = respuesta.NumResolucion;
                pen.NUMVINCULACIONREF = respuesta.NumVinculacionRef;
                pen.IDENTIFICADOREF = respuesta.Identificador;
                pen.FECHAPRESCRIPCIONOT = respuesta.FechaPrescripcion;

                pen.FECHASTATUSREF = respuesta.FechaStatusRef;
                pen.VALORMESADASTATUSREF = respuesta.ValorMesadaStatusRef;
                pen.FECHAEFECTIVIDADREF = respuesta.FechaEfectividadRef;
                pen.VALORMESADAREF = respuesta.ValorMesadaEfectividadRef;
                pen.FECHAPRESCRIPCIONREF = respuesta.FechaPrescripcionRef;

            }
            if (respuesta.Tipo == "AUX")
            {
                var aux = _peContexto.PrestacionOTAux_MPE.FirstOrDefault(x => x.CODPRESTACION == respuesta.CodPrestacion);

                aux.CODPRESTACIONREF = respuesta.CodPrestacionRef;
                aux.NUMERORADICADOREF = respuesta.NumRadicado;
                aux.FECHARADICADOREF = respuesta.FechaRadicado;
                aux.NUMEROACTOREF = respuesta.NumActo;
                aux.FECHAACTOREF = respuesta.FechaActo;
                aux.FECHANOTIFICACIONREF = respuesta.FechaNotificacion;
                aux.FECHAPAGOREF = respuesta.FechaPago;
                aux.VALORPAGOREF = respuesta.ValorPago;
            }
            if (respuesta.Tipo == "CES")
            {
                var cesantia = _peContexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == respuesta.CodPrestacion);

                cesantia.CODPRESTACIONREF = respuesta.CodPrestacionRef;
                cesantia.NUMERORADICADOREF = respuesta.NumRadicado;
                cesantia.FECHARADICADOREF = respuesta.FechaRadicado;
                cesantia.NUMEROACTOREF = respuesta.NumActo;
                cesantia.FECHAACTOREF = respuesta.FechaActo;
                cesantia.FECHANOTIFICACIONREF = respuesta.FechaNotificacion;
                cesantia.FECHAPAGOREF = respuesta.FechaPago;
                cesantia.VALORPAGOREF = respuesta.ValorPago;
            }

            // A single commit covers whichever branch ran.
            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Assigns the key as the current maximum plus one, or 1 on an empty table. For example,
        /// existing keys 3 and 7 give 8. The key is computed before the placeholder values are
        /// cleared and the row is added.
        /// </summary>
        public void InsertarBeneficiario(PrestacionOTBeneficiario_MPE beneficiario)
        {
            beneficiario.CODPRESTACIONOTBENEFICIARIO = _peContexto.PrestacionOTBeneficiario_MPE.Any() ? 
                _peContexto.PrestacionOTBeneficiario_MPE.Max(x => x.CODPRESTACIONOTBENEFICIARIO) + 1 : 1;
            // A code of 0 is treated as "not given" and stored as null.
            beneficiario.RPTECODTIPODOCUMENTO = beneficiario.RPTECODTIPODOCUMENTO == 0 ? null : beneficiario.RPTECODTIPODOCUMENTO;
            // Only the exact text "NA" becomes null. Other strings, including empty ones, are
            // stored unchanged. The same rule applies to each representative text field below.
            beneficiario.RPTENUMDOCUMENTO = beneficiario.RPTENUMDOCUMENTO != "NA" ? beneficiario.RPTENUMDOCUMENTO : null;
            beneficiario.RPTENOMBRECOMPLETO = beneficiario.RPTENOMBRECOMPLETO != "NA" ? beneficiario.RPTENOMBRECOMPLETO : null;
            beneficiario.RPTEAPELLIDO1 = beneficiario.RPTEAPELLIDO1 != "NA" ? beneficiario.RPTEAPELLIDO1 : null;
            beneficiario.RPTEAPELLIDO2 = beneficiario.RPTEAPELLIDO2 != "NA" ? beneficiario.RPTEAPELLIDO2 : null;
            beneficiario.RPTENOMBRE1 = beneficiario.RPTENOMBRE1 != "NA" ? beneficiario.RPTENOMBRE1 : null;
            beneficiario.RPTENOMBRE2 = beneficiario.RPTENOMBRE2 != "NA" ? beneficiario.RPTENOMBRE2 : null;
            beneficiario.RPTERELACION = beneficiario.RPTERELACION != "NA" ? beneficiario.RPTERELACION : null;
            beneficiario.RPTEDIRECCION = beneficiario.RPTEDIRECCION != "NA" ? beneficiario.RPTEDIRECCION : null;
            beneficiario.RPTECODCIUDAD = beneficiario.RPTECODCIUDAD == 0 ? null : beneficiario.RPTECODCIUDAD;
            beneficiario.RPTETELEFONO = beneficiario.RPTETELEFONO != "NA" ? beneficiario.RPTETELEFONO : null;
            beneficiario.RPTEEMAIL = beneficiario.RPTEEMAIL != "NA" ? beneficiario.RPTEEMAIL : null;

            _peContexto.PrestacionOTBeneficiario_MPE.Add(beneficiario);
            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Finds the beneficiary by key and removes it, committing at once.
        /// </summary>
        public void EliminarBeneficiario(decimal codBeneficiario)
        {
            var beneficiario = _peContexto.PrestacionOTBeneficiario_MPE.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO ==  codBeneficiario);
            _peContexto.PrestacionOTBeneficiario_MPE.Remove(beneficiario);
            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Same maximum-plus-one scheme, starting from 0. An empty table yields key 1, and a
        /// maximum of 41 yields 42, because the pre-increment stores the increased value.
        /// </summary>
        public void GuardarPensionFondoPrivado(PresOTFondoPrivado_MPE modelo)
        {
            decimal secuencial = 0;
            if (_peContexto.PresOTFondoPrivado_MPE.Any()) secuencial = _peContexto.PresOTFondoPrivado_MPE.Max(x => x.CODPENSIONFONDOPRIVADO);
            modelo.CODPENSIONFONDOPRIVADO = ++secuencial;

            _peContexto.PresOTFondoPrivado_MPE.Add(modelo);
            _peContexto.SaveChanges();
        }

        /// <summary>
        /// Lists a benefit's private-fund periods with each fund's name. The inner join drops
        /// periods whose CODFONDOPRIVADO has no row in FondoPrivado_MPE. With fechaDesde null every
        /// period is returned. Otherwise only periods whose FECHAFIN is strictly later are
        /// returned, so a period ending on that exact date is excluded.
        /// </summary>
        public List<HistoriaOTFondoPrivado_M_TO> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            return (from pf in _peContexto.PresOTFondoPrivado_MPE
                    join f in _peContexto.FondoPrivado_MPE on pf.CODFONDOPRIVADO equals f.CODFONDOPRIVADO
                    where pf.CODPRESTACION == codPrestacion
                    && (!fechaDesde.HasValue || pf.FECHAFIN > fechaDesde)
                    select new HistoriaOTFondoPrivado_M_TO
                    {
                        CodPensionFondoPrivado = pf.CODPENSIONFONDOPRIVADO,
                        CodPrestacion = pf.CODPRESTACION,
                        CodFondoPrivado = pf.CODFONDOPRIVADO,
                        FechaIni = pf.FECHAINI,
                        FechaFin = pf.FECHAFIN,
                        Dias = pf.DIAS,
                        FondoPrivado = f.FONDOPRIVADO,
                        Semanas = pf.SEMANAS,
                        Salario = pf.SALARIO,
                        DiasDivididos = pf.DIASDIVIDIDOS,
                        EsPrevio = pf.ESPREVIO
                    }).ToList();
        }

        /// <summary>
        /// Returns null when no period has the key.
        /// </summary>
        public PresOTFondoPrivado_MPE SeleccionarPensionFondoPrivado(decimal codPensionFondoPrivado)
        {
            return _peContexto.PresOTFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
        }

        /// <summary>
        /// Stores the days left after the split, not the split itself. For example, DIAS 300 and
        /// diasDivididos 120 store 180. An unknown key changes nothing and saves nothing.
        /// </summary>
        public void ActualizarPensionFondoDiasDivididos(decimal codPensionFondoPrivado, int diasDivididos)
        {
            var pension = _peContexto.PresOTFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
            if(pension != null)
            {
                pension.DIASDIVIDIDOS = pension.DIAS - diasDivididos;
                _peContexto.SaveChanges();
            }
        }
    }
}
