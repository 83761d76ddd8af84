/*
 * Reads and updates pension liquidation data: pension, pensioner, employee and linkage records;
 * historical liquidation rows; fund novelties with their embargoes; and bank data on base
 * liquidation rows. One connection and one CLPensionadoContexto are created in the constructor and
 * shared by most methods, while the two SeleccionarPensionLiquidacion methods open a short-lived
 * BDContextoPension of their own. EjecutarLiquidacionCondicion keeps prepared commands on the
 * shared connection across calls, so the instance must be disposed to release the connection, the
 * context and those commands. Static helpers check a configuration flag and a user permission
 * without needing an instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

#pragma warning disable IDE1006

namespace EvbeLio.CL.BD
{
   /// <summary>
   /// Realiza la Base de datos de PensionLiquidacion
   /// </summary>
   public class PensionLiquidacionBD : EVROLIN.HG.BD.BaseBD
   {
      /// <summary>
      /// Shared by the raw SQL methods (EsNominaProyectada and the cached condition commands);
      /// closed and disposed only in Dispose.
      /// </summary>
      private System.Data.IDbConnection _connection;
      private EvbeLio.CL.BD.Contexto.CLPensionadoContexto _CLPensionadoContexto;
      /// <summary>
      /// Prepared condition commands keyed by codConsulta. The first call for a code fixes the SQL
      /// text, and later calls with the same code reuse that command whatever consulta they pass.
      /// </summary>
      private System.Collections.Generic.Dictionary<decimal, System.Data.IDbCommand> _liquidacionCondicion;



      public PensionLiquidacionBD(EVROLIN.HG.BD.Motor MotorBD)
         : base(MotorBD)
      {
         _connection = Motor.CrearConnection();
         _CLPensionadoContexto = new EvbeLio.CL.BD.Contexto.CLPensionadoContexto(Motor);
         _liquidacionCondicion = new System.Collections.Generic.Dictionary<decimal, System.Data.IDbCommand>();
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            // Closes only an open connection before disposing it.
            if (_connection.State != ConnectionState.Closed)
               _connection.Close();
            _connection.Dispose();
            _CLPensionadoContexto.Dispose();
            foreach (var e in _liquidacionCondicion)
               if (e.Value != null)
                  e.Value.Dispose();
         }
         // Nulled on both paths, so any method called after Dispose throws NullReferenceException.
         _connection = null;
         _CLPensionadoContexto = null;
         _liquidacionCondicion = null;
         base.Dispose(disposing);
      }

      /// <summary>
      /// Pension, pensionado, empleado, vinculacion y su detalle vigente (TIPOREG 2) de la vinculacion del pensionado; null si no es pensionado.
      /// </summary>
      public EvbeLio.CL.Modelo.PensionLiquidacion_M SeleccionarPensionLiquidacion(decimal numVinculacion)
      {
         // The model is fully built inside the using block, so every lookup runs before this
         // context is disposed.
         using (EvbeLio.PP.BD.Contexto.BDContextoPension contexto = new EvbeLio.PP.BD.Contexto.BDContextoPension(Motor))
         {
            var pensionado = contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
            // A missing pensioner returns null without querying the other tables.
            return pensionado == null ? null : PensionLiquidacion(contexto, pensionado);
         }
      }

      /// <summary>
      /// La pension principal a la que apunta un ENLACEPRINCIPAL (su IDENTIFICADOR), con su primer pensionado; null si no existe.
      /// </summary>
      public EvbeLio.CL.Modelo.PensionLiquidacion_M SeleccionarPensionLiquidacionXIdentificador(decimal identificador)
      {
         using (EvbeLio.PP.BD.Contexto.BDContextoPension contexto = new EvbeLio.PP.BD.Contexto.BDContextoPension(Motor))
         {
            // When several pensioners share the pension, ordering by NUMVINCULACION picks the
            // lowest; for linkages 205 and 101 the pensioner with 101 is used.
            var pensionado = (from pe in contexto.Pension_MPP
                              join p in contexto.Pensionado_MPP on pe.CODPENSION equals p.CODPENSION
                              where pe.IDENTIFICADOR == identificador
                              orderby p.NUMVINCULACION
                              select p).FirstOrDefault();
            return pensionado == null ? null : PensionLiquidacion(contexto, pensionado);
         }
      }

      /// <summary>
      /// Each part is fetched with its own FirstOrDefault, so any of Pension, Empleado, Vinculacion
      /// or VinculacionDet may be null when its row is missing; only the TIPOREG 2 detail is taken.
      /// </summary>
      private static EvbeLio.CL.Modelo.PensionLiquidacion_M PensionLiquidacion(EvbeLio.PP.BD.Contexto.BDContextoPension contexto, FendaNo.Modelo.Pensionado.Pensionado_MPP pensionado)
      {
         return new EvbeLio.CL.Modelo.PensionLiquidacion_M
         {
            Pensionado = pensionado,
            Pension = contexto.Pension_MPP.FirstOrDefault(x => x.CODPENSION == pensionado.CODPENSION),
            Empleado = contexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == pensionado.CODEMPLEADO),
            Vinculacion = contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == pensionado.NUMVINCULACION),
            VinculacionDet = contexto.VinculacionDet_MPP.FirstOrDefault(x => x.NUMVINCULACION == pensionado.NUMVINCULACION && x.TIPOREG == 2)
         };
      }

      /// <summary>
      /// Novedades del fondo (GALBEDEX) ligadas a la vinculacion de pension, con el embargo que las origina (DETORIGEN = CODEMBARGO),
      /// el subtipo de su tipo de embargo y los acumulados: el de la novedad y el de todas las novedades del afiliado con ese factor.
      /// Con soloActivas, solo las novedades en estado A.
      /// </summary>
      public List<EvbeLio.CL.Modelo.NovedadGALBEDEX_M> CargarNovedadesGALBEDEX(decimal numVinculacion, bool soloActivas)
      {
         // When soloActivas is false the state test is skipped and novelties in every state are
         // returned.
         var novedades = (from nvp in _CLPensionadoContexto.NovedadVinculacionPension_MFM
                          join n in _CLPensionadoContexto.NovPeriodica_MFM on nvp.CODNOVPERIODICA equals n.CODNOVPERIODICA
                          where nvp.NUMVINCULACIONPENSION == numVinculacion && (!soloActivas || n.ESTADO == "A")
                          select n).ToList();
         var lista = new List<EvbeLio.CL.Modelo.NovedadGALBEDEX_M>();
         foreach (var novedad in novedades)
         {
            // No DETORIGEN means no embargo lookup, and the subtype is looked up only when an
            // embargo with a CODEMBARGOTIPO was found; otherwise both stay null.
            var embargo = novedad.DETORIGEN.HasValue ? _CLPensionadoContexto.Embargo_MFM.FirstOrDefault(x => x.CODEMBARGO == novedad.DETORIGEN.Value) : null;
            var subTipo = embargo != null && embargo.CODEMBARGOTIPO.HasValue ? _CLPensionadoContexto.EmbargoSubTipo_MFM.FirstOrDefault(x => x.CODEMBARGOTIPO == embargo.CODEMBARGOTIPO.Value) : null;
            // Runs one sum query per novelty. The total spans every periodic novelty of the same
            // affiliate and factor, not just this linkage: 100 accumulated here plus 50 in another
            // linkage gives a total of 150 and a linkage value of 100.
            lista.Add(new EvbeLio.CL.Modelo.NovedadGALBEDEX_M
            {
               Novedad = novedad,
               Embargo = embargo,
               EmbargoSubTipo = subTipo,
               ValorAcumuladoVinculacion = novedad.VALORACUMULADO,
               ValorAcumuladoTotal = _CLPensionadoContexto.NovPeriodica_MFM.Where(x => x.CODAFILIADO == novedad.CODAFILIADO && x.CODFACTOR == novedad.CODFACTOR).Sum(x => x.VALORACUMULADO)
            });
         }
         return lista;
      }

      public static bool EsEsquemaPensionado(EVROLIN.HG.BD.Motor motor)
      {
         // Configuration key 6425 defaults to "N" when unset, and only the exact value "S" gives
         // true.
         return motor.LeerConfiguracion(6425, "N") == "S";
      }

      public FendaNo.Modelo.Pensionado.Pensionado_MPP SeleccionarPensionado(decimal numVinculacion)
      {
         return _CLPensionadoContexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
      }

      public EvbeLio.PP.Modelo.Pension_MPP SeleccionarPension(decimal numVinculacion)
      {
         // Returns the pension joined to the first pensioner with this linkage, or null if there
         // is none.
         return (from p in _CLPensionadoContexto.Pensionado_MPP
                 join pe in _CLPensionadoContexto.Pension_MPP on p.CODPENSION equals pe.CODPENSION
                 where p.NUMVINCULACION == numVinculacion
                 select pe).FirstOrDefault();
      }

      public List<EvbeLio.CL.Modelo.Liquidacion_MCL> LiquidacionHistoricaLista(decimal numVinculacion, DateTime fechaIni, DateTime fechaFin, string codConcepto)
      {
         // Both date bounds are inclusive, and the concept must match exactly.
         return _CLPensionadoContexto.Liquidacion_MCL.Where(x => x.NUMVINCULACION == numVinculacion && x.FECHA >= fechaIni
            && x.FECHA <= fechaFin && x.CODCONCEPTO == codConcepto).ToList();
      }

      public List<EvbeLio.CL.Modelo.Liquidacion_MCL> LiquidacionHistoricaLista(decimal numVinculacion, DateTime fechaIni, DateTime fechaFin, List<string> codConceptoLista)
      {
         // The list is turned into a membership test, so an empty list matches no rows.
         return _CLPensionadoContexto.Liquidacion_MCL.Where(x => x.NUMVINCULACION == numVinculacion && x.FECHA >= fechaIni
            && x.FECHA <= fechaFin && codConceptoLista.Contains(x.CODCONCEPTO)).ToList();
      }

      public List<EvbeLio.CL.Modelo.Liquidacion_MCL> LiquidacionHistoricaLista(decimal numVinculacion, decimal vinculacionDet, DateTime fechaIni, DateTime fechaFin, string codConcepto)
      {
         return _CLPensionadoContexto.Liquidacion_MCL.Where(x => x.NUMVINCULACION == numVinculacion && x.VINCULACIONDET == vinculacionDet &&
             x.FECHA >= fechaIni && x.FECHA <= fechaFin && x.CODCONCEPTO == codConcepto).ToList();
      }

      public EvbeLio.PP.Modelo.VinculacionDet_MPP SeleccionarVinculacionDet(decimal numVinculacion, DateTime fechaCorteIni)
      {
         // Only TIPOREG 1 or 2 details with a start date on or before the cut date are kept. They
         // are sorted ascending and the last one taken in memory, so details starting in January,
         // June and September with a July cut yield June.
         return _CLPensionadoContexto.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == numVinculacion && x.FECHAINI.HasValue
            && (x.TIPOREG == 1m || x.TIPOREG == 2m) && x.FECHAINI <= fechaCorteIni).OrderBy(x => x.FECHAINI).ToList().LastOrDefault();
      }

      public List<EvbeLio.CL.Modelo.ConceptoRetroactivo_MCL> ConceptoRetroLista(List<string> codConceptoLista)
      {
         return _CLPensionadoContexto.ConceptoRetroactivo_MCL.Where(x => codConceptoLista.Contains(x.CODCONCEPTO)).ToList();
      }

      public List<EvbeLio.CL.Modelo.ColeccionConcepto_MCL> ColeccionConceptoLista(string codColeccion, bool usarStartWith = false)
      {
         IQueryable<EvbeLio.CL.Modelo.ColeccionConcepto_MCL> query = _CLPensionadoContexto.ColeccionConcepto_MCL;
         // With usarStartWith the code is a prefix: "AB" matches "AB" and "ABC". Otherwise it must
         // match exactly.
         if (usarStartWith)
            query = query.Where(x => x.CODCOLECCION.StartsWith(codColeccion));
         else
            query = query.Where(x => x.CODCOLECCION == codColeccion);
         return query.ToList();
      }

      public List<EvbeLio.FM.Modelo.InformacionBancaria_MPP> SeleccionarInfoBancariaLista(decimal codEmpleado)
      {
         return _CLPensionadoContexto.InformacionBancaria_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
      }

      public List<EvbeLio.PP.Modelo.CuentaBancaria_MPP> SeleccionarCuentaBancariaLista(decimal numVinculacion)
      {
         return _CLPensionadoContexto.CuentaBancaria_MPP.Where(x => x.NUMVINCULACION == numVinculacion).ToList();
      }

      public void ActualizarLiquidacionBase(decimal numVinculacion, string codNomina, decimal? codBancoSucursal)
      {
         // Only the first row matching linkage and payroll is changed; if none matches, nothing is
         // saved and no error is raised.
         var fila = _CLPensionadoContexto.LiquidacionBase_MCL.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && 
            x.CODNOMINA == codNomina);
         if (fila != null)
         {
            fila.CODBANCOSUCURSAL = codBancoSucursal;
            _CLPensionadoContexto.SaveChanges();
         }
      }

      public void ActualizarLiquidacionBase(decimal numVinculacion, string codNomina, decimal? codBanco, string codCuentaTipo,
         string numeroCuenta, decimal? codBancoSucursal)
      {
         // Overwrites bank, account type, account number and branch together; null arguments clear
         // those columns.
         var fila = _CLPensionadoContexto.LiquidacionBase_MCL.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && 
            x.CODNOMINA == codNomina);
         if (fila != null)
         {
            fila.CODBANCO = codBanco;
            fila.TIPOCUENTA = codCuentaTipo;
            fila.NUMCUENTA = numeroCuenta;
            fila.CODBANCOSUCURSAL = codBancoSucursal;
            _CLPensionadoContexto.SaveChanges();
         }
      }

      public List<EvbeLio.CL.Modelo.GrupoDividirLiquidacion_MCL> CargarGruposParaDividirLiquidacion()
      {
         return _CLPensionadoContexto.GrupoDividirLiquidacion_MCL.ToList();
      }

      public Dictionary<DateTime, decimal> PensionDevolucion(decimal numVinculacionCausante, DateTime fechaFallecimiento)
      {
         var dic = _CLPensionadoContexto.Liquidacion_MCL.Where(l => l.NUMVINCULACION == numVinculacionCausante &&
                     (l.TIPOCONCEPTO == "I" || l.TIPOCONCEPTO == "D") && l.FECHA > fechaFallecimiento)
                    .GroupBy(l => new { l.FECHA })
                    .Select(g => new
                    {
                       FECHA = g.Key.FECHA,
                       VALOR = g.Sum(x => x.VALOR * (x.TIPOCONCEPTO == "I" ? 1m : -1m))
                    })
                    .ToList()
                    .ToDictionary(x => x.FECHA, x => x.VALOR);
         return dic;
      }

      public Dictionary<DateTime, decimal> PensionDevolucionConceptoPadre(decimal numVinculacionCausante, DateTime fechaFallecimiento, string codConceptoPadre)
      {
         // Includes the parent concept and every concept whose code starts with it. Rows of class
         // RI are subtracted and all other classes added, per date after the death.
         var dic = _CLPensionadoContexto.Liquidacion_MCL.Where(l => l.NUMVINCULACION == numVinculacionCausante &&
            (l.CODCONCEPTO == codConceptoPadre || l.CODCONCEPTO.StartsWith(codConceptoPadre)) &&
            l.FECHA > fechaFallecimiento)
            .GroupBy(l => new { l.FECHA })
            .Select(g => new
            {
               FECHA = g.Key.FECHA,
               VALOR = g.Sum(x => x.VALOR * (x.CLASECONCEPTO != "RI" ? 1m : -1m))
            })
            .ToList()
            .ToDictionary(x => x.FECHA, x => x.VALOR);
         return dic;
      }

      public List<EvbeLio.CL.Modelo.NovPeriodica_MCL> NovedadXConceptoLista(decimal numVinculacion, string codConcepto, DateTime fechaHasta)
      {
         // Only novelties in state R whose start date is strictly before fechaHasta.
         return _CLPensionadoContexto.NovPeriodica_MCL.Where(x => x.NUMVINCULACION == numVinculacion && x.CODCONCEPTO == codConcepto
            && x.FECHAINI < fechaHasta && x.ESTADO == "R").ToList();
      }

      public EvbeLio.CL.Modelo.Liquidacion_MCL LiquidacionXConcepto(decimal numVinculacion,  string codConcepto, 
         DateTime fechaIni, DateTime fechaFin)
      {
         // First row in state H inside the inclusive date range, or null if none.
         return _CLPensionadoContexto.Liquidacion_MCL.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.CODCONCEPTO == codConcepto
            && x.FECHA >= fechaIni && x.FECHA <= fechaFin && x.ESTADO == "H");
      }

      public static bool EsCoordinadorLiquidacion(EVROLIN.HG.BD.Motor motor)
      {
         // Permission denial is detected through the exception thrown by Permiso; any exception,
         // whatever its cause, yields false.
         try
         {
            motor.Seguridad.Permiso("CoordinadorLiqPensionados", "E");
            return true;
         }
         catch
         {
            return false;
         }
      }

      /// <summary>
      /// Cuando es true es que debe insertar el concepto en liquidacion
      /// Cuando es false es que no debe insertar el concepto en liquidacion
      /// </summary>
      public bool EjecutarLiquidacionCondicion(decimal codConsulta, string consulta, Dictionary<string, object> parametros)
      {
         IDbCommand command;
         // The command is built and stored only on the first call for this code, so parameter
         // placeholders are rewritten once.
         if (!_liquidacionCondicion.ContainsKey(codConsulta))
         {
            command = Motor.CrearCommand(_connection);
            command.CommandText = consulta;
            foreach (var parametro in parametros)
            {
               // Placeholders have the form @name@. The first occurrence becomes the engine
               // parameter created by CrearParam, and any further occurrences are replaced with
               // the parameter's name only, so the same parameter is referenced again rather than
               // created twice.
               if (command.CommandText.Contains("@" + parametro.Key + "@"))
               {
                  command.CommandText = ReemplazarPrimero(command.CommandText, "@" + parametro.Key + "@",
                     Motor.CrearParam(command, parametro.Key));
                  //este caso para los conceptos que tengan parentesis. Osea con ora(nombre campo) y sql(@nombre campo@)
                  if (command.CommandText.Contains("@" + parametro.Key + "@"))
                  {
                     command.CommandText = command.CommandText.Replace("@" + parametro.Key + "@", Motor.NombreParam(parametro.Key));
                  }
               }
            }
            _liquidacionCondicion.Add(codConsulta, command);
         }
         else
         {
            command = _liquidacionCondicion[codConsulta];
         }
         // Values are bound on every call, including the first, so a cached command always runs
         // with the current arguments.
         foreach (var parametro in parametros)
         {
            Motor.ValorParam(command, parametro.Key, parametro.Value);
         }
         // The result depends only on whether LeerEscalar returns non-null, not on the value read;
         // a query with no rows gives false.
         var resultado = Motor.LeerEscalar(command);
         return resultado != null;
      }

      public bool EsNominaProyectada(string codNomina)
      {
         using (IDbCommand command = Motor.CrearCommand(_connection))
         {
            // Returns the payroll's process state only when at least one base liquidation row of
            // that payroll is in state E.
            command.CommandText = "SELECT ESTADO FROM PROCESOLIQUIDACION_TCL PL WHERE PL.CODNOMINA = " +
               Motor.CrearParam(command, "codNomina", codNomina) + " AND EXISTS (SELECT * FROM LIQUIDACIONBASE_TCL LB " +
               "WHERE LB.CODNOMINA = PL.CODNOMINA AND LB.ESTADO = 'E')";
            // Nothing read falls back to "", so any non-blank state counts as projected.
            string estado = Motor.LeerEscalar(command, "").ToString();
            return !string.IsNullOrWhiteSpace(estado);
         }
      }

      public bool EsNominaProyectada(decimal numVinculacion, string codNomina)
      {
         using (IDbCommand command = Motor.CrearCommand(_connection))
         {
            // Checks a single linkage's base row, and only the exact state E counts.
            command.CommandText = "SELECT ESTADO FROM LIQUIDACIONBASE_TCL WHERE NUMVINCULACION = " +
               Motor.CrearParam(command, "numVinculacion", numVinculacion) + " AND CODNOMINA = " +
               Motor.CrearParam(command, "codNomina", codNomina);
            string estado = Motor.LeerEscalar(command, "").ToString();
            return estado == "E";
         }
      }

      internal static string ReemplazarPrimero(string texto, string buscar, string reemplazo)
      {
         int posicion = texto.IndexOf(buscar);
         if (posicion < 0)
            return texto;
         return texto.Substring(0, posicion) + reemplazo + texto.Substring(posicion + buscar.Length);
      }
   }
}
