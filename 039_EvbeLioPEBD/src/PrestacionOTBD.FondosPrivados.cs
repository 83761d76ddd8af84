/*
 * Reads and writes private-fund pension periods, and updates status and referral fields on
 * prestación records, all through the shared _contexto Entity Framework context. Loading returns
 * period rows filtered by prestación code. The history query joins period rows with the fund table
 * to add the fund name, and can keep only periods ending after a given date. A new period gets the
 * next code as the current maximum plus one before it is inserted. The update methods find one
 * record by prestación code, overwrite chosen fields and call SaveChanges, which also persists
 * anything else pending in the same context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using FendaNo.Modelo.PE;
using HistoriaOTFondoPrivado_M = EvbeLio.PE.Modelo.HistoriaOTFondoPrivado_M;
using PresOTFondoPrivado_MPE = EvbeLio.PE.Modelo.PresOTFondoPrivado_MPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// The filter runs in the database and every matching period row is returned; an unknown
        /// code gives an empty list.
        /// </summary>
        public List<PresOTFondoPrivado_MPE> CargarPresOTFondosPrivado(decimal codPrestacion)
        {
            return _contexto.PresOTFondoPrivado_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        public void GuardarPensionFondoPrivado(PresOTFondoPrivado_MPE modelo)
        {
            // The code is assigned here, and any value the caller put on modelo is overwritten.
            // With no rows the first code is 1; if the largest stored code is 41, the new row gets
            // 42.
            decimal consecutivo = 0;
            // Any() guards the Max call, because Max over an empty set of non-nullable decimals
            // throws.
            if (_contexto.PresOTFondoPrivado_MPE.Any()) consecutivo = _contexto.PresOTFondoPrivado_MPE.Max(x => x.CODPENSIONFONDOPRIVADO);
            modelo.CODPENSIONFONDOPRIVADO = ++consecutivo;
            _contexto.PresOTFondoPrivado_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// This is an inner join, so a period whose fund code has no fund row is left out of the
        /// history. When fechaDesde is given, only periods whose end date is strictly later than it
        /// are kept.
        /// </summary>
        public List<HistoriaOTFondoPrivado_M> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            var data = _contexto.PresOTFondoPrivado_MPE.
                Join(_contexto.FondoPrivado_MPE,pf => pf.CODFONDOPRIVADO,f => f.CODFONDOPRIVADO, (pf, f) => new {pf , f}).
                Where(x => x.pf.CODPRESTACION == codPrestacion &&
                (fechaDesde == null || x.pf.FECHAFIN > fechaDesde)).
                Select(h => new HistoriaOTFondoPrivado_M
                {
                    CodPensionFondoPrivado = h.pf.CODPENSIONFONDOPRIVADO,
                    CodPrestacion = h.pf.CODPRESTACION,
                    CodFondoPrivado = h.pf.CODFONDOPRIVADO,
                    FechaIni = h.pf.FECHAINI,
                    FechaFin = h.pf.FECHAFIN,
                    Dias = h.pf.DIAS,
                    FondoPrivado = h.f.FONDOPRIVADO,
                    Semanas = h.pf.SEMANAS,
                    Salario = h.pf.SALARIO,
                    DiasDivididos = h.pf.DIASDIVIDIDOS,
                    EsPrevio = h.pf.ESPREVIO,
                    OrdenadoPorFallo = h.pf.ORDENADOPORFALLO == "S"
                });

            // The query is translated and executed only here, when the list is materialized.
            return data.ToList();
        }

        public void ActualizarPensionRefOT(PrestacionOTPen_MPE prestacion)
        {
            // A record with this prestación code is expected to exist; if none does,
            // FirstOrDefault returns null and the first assignment throws. Only the eight fields
            // below are copied from the argument, and its other fields are ignored.
            PrestacionOTPen_MPE PrestacionOTPen_MPE = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == prestacion.CODPRESTACION);
            PrestacionOTPen_MPE.FECHASTATUS = prestacion.FECHASTATUS;
            PrestacionOTPen_MPE.VALORMESADASTATUS = prestacion.VALORMESADASTATUS;
            PrestacionOTPen_MPE.FECHAEFECTIVIDAD = prestacion.FECHAEFECTIVIDAD;
            PrestacionOTPen_MPE.VALORMESADA = prestacion.VALORMESADA;
            PrestacionOTPen_MPE.FECHAPENSIONADO = prestacion.FECHAPENSIONADO;
            PrestacionOTPen_MPE.FECHARESOLUCIONREF = prestacion.FECHARESOLUCIONREF;
            PrestacionOTPen_MPE.NUMRESOLUCIONREF = prestacion.NUMRESOLUCIONREF;
            PrestacionOTPen_MPE.IDENTIFICADOREF = prestacion.IDENTIFICADOREF;
            _contexto.SaveChanges();
        }

        public void ActualizarFechaStatus(decimal codPrestacion, DateTime? fechaStatus)
        {
            PrestacionOTPen_MPE PrestacionOTPen_MPE = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            // Only the status date changes, and passing null clears it.
            PrestacionOTPen_MPE.FECHASTATUS = fechaStatus;
            _contexto.SaveChanges();
        }

        public void ActualizarRadicadosRefOT(decimal codPrestacion,decimal? codPrestacionRef,string numeroRadicadoRef,
                DateTime? fechaRadicadoRef,string numeroActoRef,DateTime? fechaActoRef,DateTime? fechaNotificacionRef, DateTime? fechaPagoRef, decimal? valorPagoRef,string tipo)
         {
           
            //PEN

            if(tipo == "PEN")
            {
                // As in the other updates, a missing record makes the following assignments throw.
                PrestacionOTPen_MPE PrestacionOTPen_MPE = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                PrestacionOTPen_MPE.CODPRESTACIONREF = codPrestacionRef;
                PrestacionOTPen_MPE.NUMERORADICADOREF = numeroRadicadoRef;
                PrestacionOTPen_MPE.FECHARADICADOREF = fechaRadicadoRef;
                PrestacionOTPen_MPE.NUMEROACTOREF = numeroActoRef;
                PrestacionOTPen_MPE.FECHAACTOREF = fechaActoRef;
                PrestacionOTPen_MPE.FECHANOTIFICACIONREF = fechaNotificacionRef;
                PrestacionOTPen_MPE.FECHAPAGOREF = fechaPagoRef;
                PrestacionOTPen_MPE.VALORPAGOREF = valorPagoRef;
            }

            //AUX

            if (tipo == "AUX")
            {
                PrestacionOTAux_MPE PrestacionOTAux_MPE = _contexto.PrestacionOTAux_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                PrestacionOTAux_MPE.CODPRESTACIONREF = codPrestacionRef;
                PrestacionOTAux_MPE.NUMERORADICADOREF = numeroRadicadoRef;
                PrestacionOTAux_MPE.FECHARADICADOREF = fechaRadicadoRef;
                PrestacionOTAux_MPE.NUMEROACTOREF = numeroActoRef;
                PrestacionOTAux_MPE.FECHAACTOREF = fechaActoRef;
                PrestacionOTAux_MPE.FECHANOTIFICACIONREF = fechaNotificacionRef;
                PrestacionOTAux_MPE.FECHAPAGOREF = fechaPagoRef;
                PrestacionOTAux_MPE.VALORPAGOREF = valorPagoRef;
            }

            //CES

            if (tipo == "CES")
            {
                PrestacionOTCes_MPE PrestacionOTCes_MPE = _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                PrestacionOTCes_MPE.CODPRESTACIONREF = codPrestacionRef;
                PrestacionOTCes_MPE.NUMERORADICADOREF = numeroRadicadoRef;
                PrestacionOTCes_MPE.FECHARADICADOREF = fechaRadicadoRef;
                PrestacionOTCes_MPE.NUMEROACTOREF = numeroActoRef;
                PrestacionOTCes_MPE.FECHAACTOREF = fechaActoRef;
                PrestacionOTCes_MPE.FECHANOTIFICACIONREF = fechaNotificacionRef;
                PrestacionOTCes_MPE.FECHAPAGOREF = fechaPagoRef;
                PrestacionOTCes_MPE.VALORPAGOREF = valorPagoRef;
            }

            // A single save persists the fields set by whichever branch ran.
            _contexto.SaveChanges();

        }

       

    }
}
