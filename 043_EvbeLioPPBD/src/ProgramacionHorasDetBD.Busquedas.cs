/*
 * Looks up hour-programming detail data in three ways: it resolves a detail code from its origin
 * keys, reads a concept's text by its code with an SQL command, and picks one employee vinculation
 * detail through optional filters. The two LINQ methods each build a new
 * BDContextoProgramacionHoras on Motor, store it in the inherited BDContexto field and dispose it
 * when their using block ends. The SQL method uses cnBD instead.
 */
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;

namespace EvbeLio.PP.BD
{
    public partial class ProgramacionHorasDetBD : BaseBD
    {
        #region "Metodos Publicos"

        public decimal ObtenerProgramacionDet(decimal CodProgramacionOrigen, decimal CodProgramacionDetOrigen, decimal NumVinculacion)
        {
            using (BDContexto = new BDContextoProgramacionHoras(Motor))
            {
                // FirstOrDefault on a decimal projection yields 0 when no row matches the three
                // keys, so callers must treat 0 as not found. With several matches and no OrderBy,
                // which code comes back is not fixed.
                decimal CODPROGRAMACIONDET = BDContexto.ProgramacionHorasDet_MPP.Where(PHD => PHD.CODPROGRAMACIONORIGEN == CodProgramacionOrigen && PHD.CODPROGRAMACIONDETORIGEN == CodProgramacionDetOrigen && PHD.NUMVINCULACION == NumVinculacion).Select(PHD => PHD.CODPROGRAMACIONDET).FirstOrDefault();
                return CODPROGRAMACIONDET;
            }
        }

        public string ValidaConcepto(string CodConcepto)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string Concepto = "";

                cmd.CommandText = "SELECT CONCEPTO FROM CONCEPTO_TCL WHERE CODCONCEPTO = " + Motor.CrearParam(cmd, "CodConcepto", CodConcepto);
                // The scalar is cast straight to string, so LeerEscalar must return a string or
                // null here, or the cast throws.
                Concepto = (string)Motor.LeerEscalar(cmd, "");

                return Concepto;
            }
        }

        public VinculacionDetFiltroH ObtenerVinculacionDet(ProgramacionHorasDetFiltro Modelo)
        {
            using (BDContexto = new BDContextoProgramacionHoras(Motor))
            {
                // The joins through CargoEmpresa_MPP and Cargo_MPP only supply CODCARGOTIPO for
                // filtering. Only rows with TIPOREG equal to 2 are kept.
                var VINCULACIONDET = (from vd in BDContexto.VinculacionDet_MPP
                                      join ce in BDContexto.CargoEmpresa_MPP on vd.CODCARGOEMPRESA equals ce.CODCARGOEMPRESA
                                      join c in BDContexto.Cargo_MPP on ce.CODCARGO equals c.CODCARGO
                                      select new
                                      {
                                          CODEMPLEADO = vd.CODEMPLEADO,
                                          NUMVINCULACION = vd.NUMVINCULACION,
                                          VINCULACIONDET = vd.VINCULACIONDET,
                                          CODESQUEMA = vd.CODESQUEMA,
                                          CODTURNO = vd.CODTURNO,
                                          TIPOREG = vd.TIPOREG,
                                          CODCARGOTIPO = c.CODCARGOTIPO
                                      }).Where(x => x.TIPOREG == (decimal)2);

                // A filter is added only when its field is positive, or for CODCARGOTIPO non-null.
                // For example, NUMVINCULACION 0 with CODTURNO 5 filters by shift alone.
                if (Modelo.NUMVINCULACION > (decimal)0)
                    VINCULACIONDET = VINCULACIONDET.Where(x => x.NUMVINCULACION == Modelo.NUMVINCULACION);
                if (Modelo.VINCULACIONDET > (decimal)0)
                    VINCULACIONDET = VINCULACIONDET.Where(x => x.VINCULACIONDET == Modelo.VINCULACIONDET);
                if (Modelo.CODTURNO > (decimal)0)
                    VINCULACIONDET = VINCULACIONDET.Where(x => x.CODTURNO == Modelo.CODTURNO);
                if (Modelo.CODCARGOTIPO != null)
                    VINCULACIONDET = VINCULACIONDET.Where(x => x.CODCARGOTIPO == Modelo.CODCARGOTIPO);

                // ToList runs the query before mapping, and CODESQUEMA and TIPOREG are dropped
                // from the result.
                var VINDET = VINCULACIONDET.ToList().Select(x => new VinculacionDetFiltroH()
                {
                    CODEMPLEADO = x.CODEMPLEADO,
                    NUMVINCULACION = x.NUMVINCULACION,
                    CODTURNO = x.CODTURNO,
                    VINCULACIONDET = x.VINCULACIONDET,
                    CODCARGOTIPO = x.CODCARGOTIPO
                }).ToList();

                // There is no ordering, so the row returned among several matches is not fixed.
                // Null is returned when nothing matches.
                return VINDET.FirstOrDefault();
            }
        }

        #endregion "Metodos Publicos"
    }
}
