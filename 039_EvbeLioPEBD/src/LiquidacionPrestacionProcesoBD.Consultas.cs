/*
 * Read-only lookups against the prestacion context that other parts of this partial class use
 * during liquidation. Each method runs one query and returns matching entities, a list, or a
 * fallback value. Some return null when nothing matches. OT private-fund rows are copied into the
 * same type as regular pension-fund rows, so callers can treat both lists alike. No method writes
 * to the context, and the methods do not depend on being called in any order.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using PresOTFondoPrivado_MPE = EvbeLio.PE.Modelo.PresOTFondoPrivado_MPE;

namespace EvbeLio.PE.BD
{
    public partial class LiquidacionPrestacionProcesoBD : EVROLIN.HG.BD.BaseBD
    {
        public TablaAjusteDet_MCL SeleccionarTablaAjusteDet(decimal codTablaAjuste, decimal periodo, decimal mes)
        {
            // Returns null when no detail row exists for that exact table, period and month pair.
            return _PEPrestacionContexto.TablaAjusteDet_MCL.FirstOrDefault(x => x.CODTABLAAJUSTE == codTablaAjuste && x.PERIODO == periodo && x.MES == mes);
        }
        public List<AliasNumeroDet_MH> SeleccionarAliasNumeroDet(string codAliasNumero)
        {
            return _PEPrestacionContexto.AliasNumeroDet_MH.Where(x => x.CODALIASNUMERO == codAliasNumero).ToList();
        }
        public String SeleccionarAliasNumeroDet(string codAliasNumero, string codEntrada, string valorDefecto = "")
        {
            AliasNumeroDet_MH aliasNumeroDet_MH = _PEPrestacionContexto.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);

            // Returns valorDefecto both when no row matches and when CODSALIDA is null or
            // whitespace. For example, a row with CODSALIDA " " yields "" under the default
            // argument.
            return string.IsNullOrWhiteSpace(aliasNumeroDet_MH?.CODSALIDA) ? valorDefecto : aliasNumeroDet_MH?.CODSALIDA;
        }
        public List<PensionFondoPrivado_MPE> SeleccionarPensionFondoCuotaParte(decimal codPrestacion)
        {
            // The inner join drops pension rows whose CODFONDOPRIVADO has no FondoPrivado_MPE row.
            // It is used only to sort the result by fund name.
            var query = (from pfp in _PEPrestacionContexto.PensionFondoPrivado_MPE
                         join fp in _PEPrestacionContexto.FondoPrivado_MPE on pfp.CODFONDOPRIVADO equals fp.CODFONDOPRIVADO
                         where pfp.CODPRESTACION == codPrestacion 
                         orderby fp.FONDOPRIVADO
                         select pfp);

            return query.ToList();
        }
        public List<PensionFondoPrivado_MPE> SeleccionarPensionFondoOTCuotaParte(decimal codPrestacion)
        {
            // Materialized before copying, so the mapping below runs in memory rather than being
            // translated to SQL.
            List<PresOTFondoPrivado_MPE> query = _PEPrestacionContexto.PresOTFondoPrivado_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();

            List<PensionFondoPrivado_MPE> lstPensionFondo = new List<PensionFondoPrivado_MPE>();

            foreach (PresOTFondoPrivado_MPE var in query)
            {
                // Only the listed fields are copied, and any other property keeps its default. The
                // copies are new objects and are not added to the context.
                lstPensionFondo.Add(new PensionFondoPrivado_MPE()
                {
                    CODPENSIONFONDOPRIVADO = var.CODPENSIONFONDOPRIVADO,
                    CODPRESTACION = var.CODPRESTACION,
                    CODFONDOPRIVADO = var.CODFONDOPRIVADO,
                    FECHAINI = var.FECHAINI,
                    FECHAFIN = var.FECHAFIN,
                    DIAS = var.DIAS,
                    SEMANAS = var.SEMANAS,
                    SALARIO = var.SALARIO,
                    DIASDIVIDIDOS = var.DIASDIVIDIDOS
                });
            }

            return lstPensionFondo;
        }

        public PrestacionPension_MPE SeleccionarAuxilioPensionAsociada(decimal codPrestacion)
        {
            var query = (from a in _PEPrestacionContexto.Auxilio_MPE
                         join pp in _PEPrestacionContexto.PrestacionPension_MPE on a.MESCODPRESPEN equals pp.CODPRESTACION
                         where a.MESCODPRESPEN.HasValue && a.CODPRESTACION == codPrestacion
                         select pp);            

            return query.FirstOrDefault();
        }

        public List<Liquidacion_MCL> SeleccionarLiquidacion(decimal numVinculacion, List<string> codConceptoLista, DateTime fechaIni, DateTime fechaFin)
        {
            // Both date bounds are inclusive. Contains becomes an IN filter, so an empty
            // codConceptoLista returns no rows.
            return _PEPrestacionContexto.Liquidacion_MCL.Where(x => x.NUMVINCULACION == numVinculacion && codConceptoLista.Contains(x.CODCONCEPTO) && x.FECHA >= fechaIni && x.FECHA <= fechaFin).ToList();
        }

        public PrestacionOT_VPE SeleccionarPrestacionOT(decimal codPrestacion)
        {
            // Returns null when the view has no row for this prestacion.
            return _PEPrestacionContexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }
    }
}
