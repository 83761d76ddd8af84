/*
 * Data access for pension benefit processing. It updates and reads benefit assignment details,
 * picks the least-loaded eligible user to take a benefit, builds pensioner summaries together with
 * their beneficiaries, removes in-process payroll settlements, stores embargo-transfer novelties
 * and reads payroll-reversal observations. Every method opens its own Entity Framework context in
 * a using block, so each call is self-contained and no state is kept between calls. Methods that
 * take a Motor parameter use it for the PEPrestacionContexto; the others use the instance Motor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using EvbeLio.GE.Modelo;
using EvbeLio.PE.BD.Contexto;
using Newtonsoft.Json;
using System.Web;
using System.Data.Entity;
using EvbeLio.PE.BD;
using NovedadVinculacionPension_MFM = FendaNo.Modelo.FM.NovedadVinculacionPension_MFM;
using PrestacionPension_MPE = FendaNo.Modelo.PE.PrestacionPension_MPE;
using Vinculacion_MPP = FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP;
using PensionAsignacionDet_MPE = FendaNo.Modelo.PE.PensionAsignacionDet_MPE;

namespace EvbeLio.PP.BD
{
    public partial class PensionadoBD : BaseBD
    {
        public void ActualizarUsuarioSustanciacion(decimal codPrestacion, decimal codPensionAsignacion, Motor motorEntidad, string usuario)
        {
            using (PEPrestacionContexto db = new PEPrestacionContexto(motorEntidad))
            {
                // The row is found by both the benefit code and the assignment code; if no row
                // matches, the method returns without saving anything.
                PensionAsignacionDet_MPE registro = db.PensionAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONASIGNACION == codPensionAsignacion);
                if (registro != null)
                {
                    registro.USUARIO = usuario;
                    // USUARIO is the user being given the benefit, while USUARIOASIGNA records the
                    // certificate user who is making the assignment.
                    registro.USUARIOASIGNA = Motor.Certificado.Usuario;
                    // DateTime.Today stores the date with a midnight time part.
                    registro.FECHA = DateTime.Today;
                    db.SaveChanges();
                }
            }
        }

        public Usuario_MH UsuariosSED(string usuario, Motor motorEntidad)
        {
            using (PEPrestacionContexto db = new PEPrestacionContexto(motorEntidad))
            {
                // Returns null when no user has that exact USUARIO value.
                return db.Usuario_MH.FirstOrDefault(x => x.USUARIO == usuario);
            }
        }

        public PrestacionPension_MPE SeleccionarPrestacionPension(decimal codPrestacion, Motor motorEntidad)
        {
            using (PEPrestacionContexto db = new PEPrestacionContexto(motorEntidad))
            {
                // Returns null when the benefit has no PrestacionPension_MPE row.
                return db.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            }
        }

        public string ObtenerUsuarioAsignarPrePension(string objeto, string permiso, List<decimal> estadosValidos, decimal codPensionAsignacion, Motor motorEntidad)
        {
            using (PEPrestacionContexto db = new PEPrestacionContexto(motorEntidad))
            {
                // Each Motor.CrearParamEF call below adds a value to this list, and the text it
                // returns is written into the SQL, so the list order matches the order of the
                // placeholders in the query.
                List<object> listParam = new List<object>();

                // The inner query gets the distinct active users (INACTIVO = 'N') whose roles hold
                // an action on the object with the given permission, comparing the object name in
                // upper case. LEFT JOINs to this assignment's details and benefits keep users with
                // no benefits, and those users count 0. CANTIDADOCUPADAS counts only benefits
                // whose state is in estadosValidos. The list must be non-empty, because its values
                // are joined straight into the IN clause. For example, user A with 3 such benefits
                // and user B with 1 sorts B first.
                string sql = $@"SELECT T.USUARIO FROM (
                        SELECT
					    RU.USUARIO,
					    SUM(CASE WHEN PP.CODPRESTACION IS NOT NULL AND PP.CODESTADOPRESTACIONPENSION IN ({ string.Join(",", estadosValidos)}) THEN 1 ELSE 0 END) CANTIDADOCUPADAS,
                        SUM(CASE WHEN PP.CODPRESTACION IS NOT NULL THEN 1 ELSE 0 END) CANTIDADTOTAL
                        FROM (
                            SELECT DISTINCT RU.USUARIO 
                            FROM ACCIONOBJETO_TH AO
                            INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                            INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                            INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                            WHERE {Motor.Sql.Upper("AO.OBJETO")} = {Motor.Sql.Upper(Motor.CrearParamEF(listParam, objeto))}
                            AND AO.PERMISO = {Motor.CrearParamEF(listParam, permiso)}
                            AND U.INACTIVO = 'N'
                        ) RU
                        LEFT JOIN PENSIONASIGNACIONDET_TPE PD
                            ON RU.USUARIO = PD.USUARIO
					    AND PD.CODPENSIONASIGNACION = {Motor.CrearParamEF(listParam, codPensionAsignacion)}
                        LEFT JOIN PRESTACIONPENSION_TPE PP
                            ON PD.CODPRESTACION = PP.CODPRESTACION
                        GROUP BY RU.USUARIO
                    ) T
                    ORDER BY
					T.CANTIDADOCUPADAS";

                // Because the ordering is by occupied count ascending, the first row is the user
                // with the fewest benefits in valid states. Users with equal counts have no set
                // order among them. Returns null when no user qualifies.
                var valor = db.Database.SqlQuery<string>(sql, listParam.ToArray()).FirstOrDefault();
                return valor;
            }
        }

        public void EliminarLiquidacionesNominaEnProceso(decimal numVinculacion)
        {
            using (var db = new BDContextoNominaPensionado(this.Motor))
            {
                // ESTADO "P" selects only the settlements still in process for the vinculación;
                // settlements in other states are kept.
                var liqEnProceso = db.Liquidacion_MCL.Where(x => x.NUMVINCULACION == numVinculacion && x.ESTADO == "P");
                // Any() and RemoveRange each run the query, and SaveChanges is skipped when
                // nothing matches.
                if (liqEnProceso.Any())
                {
                    db.Liquidacion_MCL.RemoveRange(liqEnProceso);
                    db.SaveChanges();
                }
            }
        }

        public void GuardarTrasladoEmbargoPension(List<NovedadVinculacionPension_MFM> listaNovedades)
        {
            using (var db = new BDContextoPension(this.Motor))
            {
                // All the novelties are inserted with one SaveChanges call.
                db.NovedadVinculacionPension_MFM.AddRange(listaNovedades);
                db.SaveChanges();
            }
        }

        public List<PensionadoInfo_M> CargarPensionadoInfoLista(decimal codTipoDocumento, string numeroDocumento)
        {
            using (var db = new BDContextoPension(Motor))
            {
                // One document can match several vinculaciones, and each one is processed below.
                var listaV = (from e in db.Empleado_MPP
                              join v in db.Vinculacion_MPP on e.CODEMPLEADO equals v.CODEMPLEADO
                              where e.CODTIPODOCUMENTO == codTipoDocumento && e.NUMDOCUMENTO == numeroDocumento
                              select v).ToList() ?? new List<Vinculacion_MPP>();

                List<PensionadoInfo_M> lstPensionadoInfoBeneficiarios = new List<PensionadoInfo_M>();


                // First pass: the summary for each vinculación itself. Vinculaciones without a
                // complete pensioner record come back null and are skipped.
                foreach (var item in listaV)
                {
                    var admBeneficiario = CargarPensionadoInfo(item.NUMVINCULACION);
                    if (admBeneficiario != null)
                        lstPensionadoInfoBeneficiarios.Add(admBeneficiario);
                }

                // Second pass: beneficiaries are appended after all the holders, so the list holds
                // every holder first and then the beneficiaries grouped by vinculación. Each call
                // opens its own context.
                foreach (var item in listaV)
                {
                    List<PensionadoInfo_M> lstPensionadoInfo_M = CargarPensionadoInfoBeneficiarios(item.NUMVINCULACION);
                    if (lstPensionadoInfo_M != null && lstPensionadoInfo_M.Any())
                        lstPensionadoInfoBeneficiarios.AddRange(lstPensionadoInfo_M);
                }



                return lstPensionadoInfoBeneficiarios;
            }

        }

        /// <summary>
        /// Datos de la vinculación del pensionado con su empleado, prestación y estado; null si
        /// la vinculación no tiene registro de pensionado con pensión.
        /// </summary>
        public PensionadoInfo_M CargarPensionadoInfo(decimal numVinculacion)
        {
            using (var db = new BDContextoPension(Motor))
            {
                // If the joins give several rows for the vinculación, only the first is returned.
                return ConsultarPensionadoInfo(db).FirstOrDefault(x => x.NumVinculacion == numVinculacion);
            }
        }

        /// <summary>
        /// Beneficiarios de la pensión de la vinculación: las pensiones cuyo ENLACEPRINCIPAL es el
        /// IDENTIFICADOR de su pensión. Lista vacía si la pensión no tiene identificador.
        /// </summary>
        public List<PensionadoInfo_M> CargarPensionadoInfoBeneficiarios(decimal numVinculacion)
        {
            using (var db = new BDContextoPension(Motor))
            {
                // Uses the IDENTIFICADOR of the first pension joined to the vinculación. A null
                // identifier means no pension can point to it.
                var identificador = (from p in db.Pensionado_MPP
                                     join pe in db.Pension_MPP on p.CODPENSION equals (decimal?)pe.CODPENSION
                                     where p.NUMVINCULACION == numVinculacion
                                     select pe.IDENTIFICADOR).FirstOrDefault();
                if (!identificador.HasValue)
                    return new List<PensionadoInfo_M>();

                // Finds the vinculaciones whose pension's ENLACEPRINCIPAL points to that
                // identifier, leaving out the starting vinculación so it is not listed as its own
                // beneficiary.
                var vinculaciones = (from p in db.Pensionado_MPP
                                     join pe in db.Pension_MPP on p.CODPENSION equals (decimal?)pe.CODPENSION
                                     where pe.ENLACEPRINCIPAL == identificador && p.NUMVINCULACION != numVinculacion
                                     select p.NUMVINCULACION).ToList();

                // Contains on the in-memory list becomes an IN filter on the shared summary query.
                return ConsultarPensionadoInfo(db).Where(x => vinculaciones.Contains(x.NumVinculacion)).ToList();
            }
        }

        /// <summary>
        /// Returns an unexecuted query that callers filter further. Every join is an inner join, so
        /// a vinculación with no matching document type, pensioner, pension, benefit type or state
        /// row is left out.
        /// </summary>
        private IQueryable<PensionadoInfo_M> ConsultarPensionadoInfo(BDContextoPension db)
        {
            return from v in db.Vinculacion_MPP
                   join e in db.Empleado_MPP on v.CODEMPLEADO equals e.CODEMPLEADO
                   join td in db.TipoDocumento_MPP on e.CODTIPODOCUMENTO equals td.CODTIPODOCUMENTO
                   join p in db.Pensionado_MPP on v.NUMVINCULACION equals p.NUMVINCULACION
                   join pe in db.Pension_MPP on p.CODPENSION equals (decimal?)pe.CODPENSION
                   join tp in db.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                   join ve in db.VinculacionEstado_MPP on v.CODVINCULACIONESTADO equals ve.CODVINCULACIONESTADO
                   select new PensionadoInfo_M
                   {
                       // A null CODPRESTACION is mapped to 0. The full name joins the two given
                       // names and two surnames with single spaces.
                       TipoDocumento = td.TIPODOCUMENTO,
                       NumDocumento = e.NUMDOCUMENTO,
                       NumVinculacion = v.NUMVINCULACION,
                       CodEmpleado = e.CODEMPLEADO,
                       CodTipoPrestacion = pe.CODTIPOPRESTACION,
                       TipoPrestacion = tp.TIPOPRESTACION,
                       FechaIngresoEmpresa = v.FECHAINGRESOEMPRESA,
                       CodVinculacionEstado = v.CODVINCULACIONESTADO,
                       VinculacionEstado = ve.VINCULACIONESTADO,
                       CodPrestacion = pe.CODPRESTACION ?? 0,
                       NombreCompleto = e.NOMBRE1 + " " + e.NOMBRE2 + " " + e.APELLIDO1 + " " + e.APELLIDO2
                   };
        }

        public string ConsultarListaObservacionPrestacion(decimal codPrestacion, Motor motorEntidad)
        {
            // This default text is returned only when the benefit has no reversal rows.
            string valor = "No existe observacion";
            using (PEPrestacionContexto db = new PEPrestacionContexto(motorEntidad))
            {
                var reversoNomina = db.ReversarNomina_MPP.Where(r => r.CODPRESTACION == codPrestacion);
                if (reversoNomina.Any())
                {
                    // Each pass of the loop overwrites valor, but the branch below returns the
                    // first row's observation anyway. With no OrderBy, which row comes first is
                    // not fixed.
                    foreach (var item in reversoNomina)
                    {
                        valor = item.OBSERVACION;
                    }

                    if (reversoNomina.Any())
                    {
                        EvbeLio.PE.Modelo.ReversarNomina_MPP pp2 = reversoNomina.FirstOrDefault();
                        return pp2.OBSERVACION;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            return valor;
        }



        public ReversarNominaDoc_MPP ObtenerDocReversoNomina(decimal codReversoNomina, Motor motorEntidad)
        {
            using (PEPrestacionContexto db = new PEPrestacionContexto(motorEntidad))
            {
                // Returns null when the reversal has no document row.
                var valor = db.ReversarNominaDoc_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina)
                    .FirstOrDefault();
                return valor;
            }

        }

        public List<EvbeLio.PE.Modelo.ReversarNomina_MPP> CargarPensionEdadCumplidaLista2(decimal codPrestacion)
        {
            using (var db = new BDContextoPension(Motor))
            {


                // Only OBSERVACION is projected into the new objects; all other properties keep
                // their default values. Rows are filtered by the benefit code through a nullable
                // comparison.
                var lis = (from r in db.ReversarNomina_MPP
                           where r.CODPRESTACION == (decimal?)codPrestacion
                           select new EvbeLio.PE.Modelo.ReversarNomina_MPP
                           {
                               OBSERVACION = r.OBSERVACION
                           });



                return lis.ToList();

            }
        }
    }
}
