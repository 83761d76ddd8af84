/*
 * Reads and writes economic-benefit records and related lookups through the `_contexto` field.
 * Some lookups instead open a `PEParticularContexto` from a connection string the caller supplies.
 * The two search methods assemble SQL from a select list, a list of FROM/condition fragments and
 * an order clause, then run it with `FromSqlRaw` inside `Task.Run`. The remaining methods are key
 * lookups written either in LINQ or in `FromSqlInterpolated`. A pair of methods inserts and
 * deletes FNA detail rows keyed by document number, and each one commits with `SaveChangesAsync`.
 */
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Modelo.PE;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Particular.PE;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD : BaseBD
    {

        /// <summary>
        /// Builds a pension search in which any string filter equal to "0" is left out. Only the
        /// filters that are set become conditions. Each result row is then copied into a new
        /// `FiltroPensionReverso`.
        /// </summary>
        public async Task<IList<FiltroPensionReverso>> CargarFiltroPension(FiltroPensionViewModel filtro, bool validarUsuario, List<decimal> estadosValidos)
        {
            // The query and its `ToList` run synchronously on a thread-pool thread, so the caller
            // gets an awaitable task without the method using EF async operators.
            var resultado = await Task.Run(() =>
            {

                // Variables SELECT
                string selectSTR = "";
                // The first element is the FROM clause, which ends in "WHERE 1 = 1". When the
                // query is assembled, only the element starting with "FROM" is emitted as is.
                // Every other element gets " AND " in front, so any number of conditions chains
                // after the always-true predicate.
                List<string> joinSTR = new List<string>();
                string orderSTR = "";
                List<object> parametros = new List<object>();

                // Stores the value and returns a placeholder holding its index. The first call
                // returns "{0}" and the third returns "{2}", so placeholders always match
                // positions in `parametros`. `FromSqlRaw` later turns each placeholder into a
                // database parameter.
                string Parametro(object valor)
                {
                    parametros.Add(valor);
                    return "{" + (parametros.Count - 1) + "}";
                }

                // Consulta

                selectSTR = "SELECT distinct EE.NROIDENTIFICACION, EE.CODEMPLEADO, EE.PRIMERNOMBRE, EE.SEGUNDONOMBRE, EE.PRIMERAPELLIDO, EE.SEGUNDOAPELLIDO, MT.DESTIPOTRAMITE";
                // The LEFT JOINs keep benefits that have no info, pension, AFP or finance-contract
                // row. The INNER JOINs require an employee, a contract that matches both the
                // employee-company row and the benefit's own contract, and a procedure type.
                joinSTR.Add( "FROM MPE_PRESTACIONECONOMICA PE " +
                    "LEFT JOIN MPE_PRESTACIONINFO PI ON PI.CODPRESTACION = PE.CODPRESTACION " +
                    "LEFT JOIN MPE_PRESTACIONPENSION PP ON PP.CODPRESTACION = PE.CODPRESTACION " +
                    "LEFT JOIN MPE_PEIFOMAG PEF ON PEF.CODPRESTACION = PE.CODPRESTACION " +
                    "LEFT JOIN Y_Finanzas.V_OPERAFINCONTRATO OA ON OA.CODCUENTAAFI = PP.CODCUENTAAFI" +
                    " INNER JOIN MTI_EMPLEADOEMPRESA EE ON EE.CODEMPLEADO = PE.CODEMPLEADO" +
                    " INNER JOIN MTI_CONTRATOTRABAJADOR CT ON CT.CODEMPLEADOEMPRESA = EE.CODEMPLEADOEMPRESA and ct.codcontratotrabajador = PE.Codcontratotrabajador " +
                    "INNER JOIN MPE_TIPOTRAMITE MT " +
                    " ON MT.CODTIPOTRAMITE = PE.CODTIPOTRAMITE WHERE 1 = 1 ");
        
                // With DISTINCT, the ORDER BY columns must appear in the select list, and all six
                // of them do.
                orderSTR = "ORDER BY EE.NROIDENTIFICACION, EE.CODEMPLEADO, EE.PRIMERNOMBRE, EE.SEGUNDONOMBRE, EE.PRIMERAPELLIDO, EE.SEGUNDOAPELLIDO";

                // Filtro de búsqueda
                if (filtro.StipoTramite != "0")
                {
                    // Added as the second fragment when set, so this value takes placeholder index
                    // 0.
                    joinSTR.Add("PE.CODTIPOTRAMITE = " + Parametro(filtro.StipoTramite));

                }

                // A null or empty state list adds no condition.
                if(filtro.estadopensionado != null && filtro.estadopensionado.Count > 0)
                {
                    // Adding this column to the DISTINCT select can return one row per matching
                    // pension state for the same employee.
                    selectSTR += ", PP.CODESTADOPENSION";

                    // Crear condiciones OR para cada estado
                    var condicionesEstado = filtro.estadopensionado.Select(e => "PP.CODESTADOPENSION = " + Parametro(e)).ToList();
                    // The parentheses keep the OR group from mixing with the surrounding ANDs. For
                    // example, states [5, 7] after one earlier parameter give
                    // "(PP.CODESTADOPENSION = {1} OR PP.CODESTADOPENSION = {2})". The earlier
                    // `ToList` makes the `Parametro` calls happen here, in list order.
                    string estadosCondicion = "("+ string.Join(" OR ", condicionesEstado)+")";
                    joinSTR.Add(estadosCondicion);
                }

                if (filtro.TipoPrestacion != "0")
                {
                    joinSTR.Add("PE.CODTIPOPRESTACION = " + Parametro(filtro.TipoPrestacion));
                }
                if (filtro.CasoEspecialPension != "0")
                {
                    // As with the pension state, each filter that adds a select column makes
                    // DISTINCT compare that column too.
                    selectSTR += ", PI.CODCASOESPECIALPENSION";
                    joinSTR.Add("PI.CODCASOESPECIALPENSION = " + Parametro(filtro.CasoEspecialPension));
                }
                if (filtro.EntidadAdministradoraAFP != "0")
                {
                    selectSTR += " , PEF.CODAFP";
                    joinSTR.Add("PEF.CODAFP = " + Parametro(filtro.EntidadAdministradoraAFP));
                }
                
                // Unlike the other filters, this one is skipped when the value is null or empty,
                // not when it is "0".
                if ((filtro.CuentaContrato is not null) && (filtro.CuentaContrato != ""))
                {
                    joinSTR.Add("PP.CODCUENTAAFI = " + Parametro(filtro.CuentaContrato));
                }

                if (filtro.GrupoPoblacional != "0") 
                {
                    joinSTR.Add("PE.CODGRUPOPOBLACIONAL =" + Parametro(filtro.GrupoPoblacional));
                }

                if (filtro.FormaPago != "0")
                {
                    joinSTR.Add("PP.CODFORMAPAGO =" + Parametro(filtro.FormaPago));
                }

                if (filtro.Dependencia != "0")
                {
                    joinSTR.Add("CT.CODUBICACIONFISICA =" + Parametro(filtro.Dependencia));
                }

                if (filtro.EntidadAdministradoraEPS != "0")
                {
                    // This compares the finance view's linkage number, so it only matches rows
                    // where the LEFT JOIN on the contract account found a row.
                    joinSTR.Add("OA.NUMVINCULACION =" + Parametro(filtro.EntidadAdministradoraEPS));
                }

                if ((filtro.codPrestacionEconomica != 0))
                {
                    // The number is written into the SQL text instead of going through
                    // `Parametro`, so it takes no placeholder index and does not shift the ones
                    // after it.
                    joinSTR.Add("PE.CODPRESTACIONECONOMICA = " + filtro.codPrestacionEconomica);
                }


                // Consulta SQL
                var sqlQuery = $@"
                   {selectSTR}
                   {String.Join(" ", joinSTR.Where(c => !String.IsNullOrEmpty(c)).Select(c => (c.StartsWith("FROM") ? "" : " AND ") + c).ToArray())}
                   {orderSTR}
                ";

                // Ejecutar la consulta
                var pension = _contexto.FiltroPensionReverso.FromSqlRaw(sqlQuery, parametros.ToArray()).ToList();

                // Only the eight listed properties are copied into each new
                // `FiltroPensionReverso`; any others keep their defaults.
                IList<FiltroPensionReverso> resultadoDominio =
                pension.Select(vp => new FiltroPensionReverso() { nroIdentificacion = vp.nroIdentificacion , codEmpleado = vp.codEmpleado, primerNombre = vp.primerNombre, segundoNombre = vp.segundoNombre, primerApellido = vp.primerApellido, segundoApellido= vp.segundoApellido, estadoPension= vp.estadoPension, desTipoTramite= vp.desTipoTramite }).ToList();
                return resultadoDominio;
            });
            return resultado;


        }



        /* Modificación Datos */
        #region Modificación Datos
        public async Task<ResultadoPrestacion_MPE> SeleccionarResultadoPrestacionAsync(decimal codResultadoPrestacion)
        {

            // Returns null when no result row has that code.
            return await _contexto.ResultadoPrestacion_MPE.FirstOrDefaultAsync(x => x.CODRESULTADOPRESTACION == codResultadoPrestacion);
        }

        public async Task<PrestacionEncabezado_MPE> SeleccionarPrestacionEncabezadoAsync(decimal codPrestacionEconomica)
        {
            // `FromSqlInterpolated` sends the code as a parameter, and `FirstOrDefaultAsync`
            // returns null when nothing matches.
            return await _contexto.PrestacionEncabezado_MPE.FromSqlInterpolated($"SELECT * FROM MPE_PRESTACIONECONOMICA WHERE CODPRESTACIONECONOMICA = {codPrestacionEconomica}").FirstOrDefaultAsync();
        }

        /// <summary>
        /// Only the employee code filters the rows. The descending order on FECHAREGISTRO is
        /// composed on top of the raw SQL, so the newest registration comes first.
        /// </summary>
        public async Task<List<PrestacionEconomica_M>> SeleccionarPrestacionLista(decimal codEmpleado, List<Decimal> tipoPrestacionLista = null, List<decimal> estadoLista = null, List<decimal> tipoTramiteLista = null)
        {

            return await _contexto.PrestacionEconomica_M.FromSqlInterpolated($"SELECT * FROM MPE_PRESTACIONECONOMICA WHERE CODEMPLEADO = {codEmpleado}").OrderByDescending(t => t.FECHAREGISTRO).ToListAsync();
        }

        public async Task<List<FNA_MCL>> SeleccionarPagosCesantiasFNA(decimal codTipoDocumento, decimal numeroDocumento)
        {
            // Matches both the document type and the identification number, which are sent as
            // parameters.
            return await _contexto.FNA_MCL.FromSqlInterpolated($"SELECT * FROM MCL_FNA WHERE IDE_DOCUMENTO = {codTipoDocumento} and num_Identificacion = {numeroDocumento}").ToListAsync();
        }

        // Obtener los registros del objeto FNADet cuyo campo NUMDOCUMENTO = a ide_consecutivo_fna
        public async Task<List<FNADet_MCL>> SeleccionarRegistrosFNADet(decimal numeroDocumento)
        {
            return await _contexto.FNADet_MCL.FromSqlInterpolated($"SELECT * FROM MCL_FNADET WHERE NUMDOCUMENTO = {numeroDocumento}").ToListAsync();
        }

        /// <summary>
        /// Every record is stamped with the same `numeroDoc` before being tracked. A single
        /// `SaveChangesAsync` then writes them all, together with any other pending changes on the
        /// shared context.
        /// </summary>
        public async Task InsertarFNADet(List<FNADet_MCL> registros, decimal numeroDoc)
        {
            foreach (var registro in registros)
            {
                registro.NUMDOCUMENTO = numeroDoc;
                _contexto.FNADet_MCL.Add(registro);
            }

            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Loads the matching rows synchronously so they can be removed by instance. When none
        /// match, nothing is saved.
        /// </summary>
        public async Task EliminarFNADet(decimal numDocumento)
        {
            var registros = _contexto.FNADet_MCL.Where(f => f.NUMDOCUMENTO == numDocumento).ToList();
            if (registros.Count > 0)
            {
                _contexto.FNADet_MCL.RemoveRange(registros);
                await _contexto.SaveChangesAsync();
            }
        }
        #endregion

        /// <summary>
        /// Returns null when the city code is not present.
        /// </summary>
        public CiudadColombia_VPP SeleccionarCiudadExtPorCodigo(decimal codCiudad)
        {
            return _contexto.CiudadColombia_VPP.Where(x => x.CODCIUDAD == codCiudad).FirstOrDefault();
        }

        /// <summary>
        /// Opens a separate context for each call and disposes it on return. The entity returned is
        /// therefore no longer tracked by any live context.
        /// </summary>
        public Banco_MH SeleccionarBancoPorCodigo(decimal codBanco, string cadenaConexionParticular)
        {
            using (var contexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings))
            {
                return contexto.Banco_MH.Where(x => x.CODBANCO == codBanco).FirstOrDefault();
            }
        }

        /// <summary>
        /// The account-type code is compared as a string.
        /// </summary>
        public CuentaTipo_MPP SeleccionarCuentaTipoPorCodigo(string codCuenta)
        {
            return _contexto.CuentaTipo_MPP.Where(x => x.CODCUENTATIPO == codCuenta).FirstOrDefault();
        }

        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _contexto.PrestacionInfo_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault();
        }

        public TipoPension_MPE SeleccionarTipoPension(decimal codTipoPension)
        {
            return _contexto.TipoPension_MPE.Where(x => x.CODTIPOPENSION == codTipoPension).FirstOrDefault();
        }

        public MotivoInvalidez_MPE SeleccionarMotivoInvalidez(decimal codMotivoInvalidez)
        {
            return _contexto.MotivoInvalidez_MPE.Where(x => x.CODMOTIVOINVALIDEZ == codMotivoInvalidez).FirstOrDefault();
        }

        /// <summary>
        /// The `using` declaration disposes the context when the method returns, after the
        /// `FirstOrDefault` has already run.
        /// </summary>
        public Vinculacion_MPP SeleccionarVinculacion(decimal numVinculacion, string cadenaConexionParticular)
        {
            using var contexto = new PEParticularContexto(cadenaConexionParticular,Motor.Settings);
            return contexto.Vinculacion_MPP.Where(x=> x.NUMVINCULACION == numVinculacion).FirstOrDefault();
        }

        /// <summary>
        /// Builds a benefit search from the model. The select text is prefixed to the first element
        /// returned by `PaginacionDinamica.ObtenerConsultaNativa` for the model and the fragment
        /// list.
        /// </summary>
        public async Task<List<ConsultaPrestacionFiltroItem>> CargarConsultaFiltro(ConsultaPrestacionFiltro_M modelo)
        {
            var resultado = await Task.Run(() =>
            {

                // Variables SELECT

                string selectSTR = "  SELECT distinct MPE_PRESTACIONECONOMICA.CODPRESTACIONECONOMICA,MPE_PRESTACIONECONOMICA.CODEMPLEADO,MPE_PRESTACIONECONOMICA.CODTIPOPRESTACION ,MPE_PRESTACIONECONOMICA.CODESTADOPRESTACION,MPE_PRESTACIONECONOMICA.CODGRUPOPOBLACIONAL,MPE_PRESTACIONECONOMICA.CODTIPOTRAMITE,MPE_PRESTACIONECONOMICA.OBSERVACION,MPE_PRESTACIONECONOMICA.CODCAUSACION ,MPE_PRESTACIONECONOMICA.CONSECUTIVOLEYENDAS,MPE_PRESTACIONECONOMICA.FECHAREGISTRO,MPE_PRESTACIONECONOMICA.CODUSUARIO,MPE_PRESTACIONECONOMICA.CODARCHIVOONBASE,MPE_PRESTACIONECONOMICA.ESTADOREGISTRO,MPE_PRESTACIONECONOMICA.CODCAUSALRESOLUCION,MPE_PRESTACIONECONOMICA.CODCIUDADPROCEDENCIA ,MPE_PRESTACIONECONOMICA.CODENTIDADFIDUCIARIA,MPE_PRESTACIONECONOMICA.CODCONSECUTIVOPORENTIDAD ,MPE_PRESTACIONECONOMICA.INDICADORAFP ,MPE_PRESTACIONECONOMICA.CODFORMARADICACION,MPE_PRESTACIONECONOMICA.OBSERVACIONFORMARADICACION ,MPE_PRESTACIONECONOMICA.FECHASOLICITUD ,MPE_PRESTACIONECONOMICA.FECHASOLICITUDANALIZADA,MPE_PRESTACIONECONOMICA.CODFUENTERECURSOS,MPE_PRESTACIONECONOMICA.CODPRESTACIONFUENTEPAGO ,MPE_PRESTACIONECONOMICA.NUMDOCUMENTOESTADO,MPE_PRESTACIONECONOMICA.CODRESULTADOPRESTACION,MPE_PRESTACIONECONOMICA.CODTIPOSOLICITANTE,MPE_PRESTACIONECONOMICA.CODCONTRATOTRABAJADOR,MPE_PRESTACIONECONOMICA.CODPRESTACIONDERECHO,MPE_PRESTACIONECONOMICA.CONSECUTIVOCAUDAL,mti_empleadoempresa.nroidentificacion,mti_empleadoempresa.primerapellido,mti_empleadoempresa.segundoapellido, mti_empleadoempresa.SEGUNDONOMBRE, MPE_ESTADOPRESTACION.DESESTADOPRESTACION as estado,MPE_TIPOPRESTACION.DESTIPOPRESTACION as TIPOPRESTACION,Concat(MPE_PRESTACIONDERECHO.ANO,MPE_PRESTACIONDERECHO.MES) AS DERECHOPRESTACION,MPE_PRESTACIONDERECHO.CODESTADODERECHO,MPE_PRESTACIONECONOMICA.Codprestacion ";

                // The LEFT JOINs keep benefits with no type, state or right row. The INNER JOIN
                // requires a matching employee.
                var joins = new List<string>()
                {
                    "left JOIN MPE_TIPOPRESTACION ON MPE_TIPOPRESTACION.CODTIPOPRESTACION = MPE_PRESTACIONECONOMICA.CODTIPOPRESTACION left JOIN MPE_ESTADOPRESTACION ON MPE_ESTADOPRESTACION.CODESTADOPRESTACION  = MPE_PRESTACIONECONOMICA.CODESTADOPRESTACION  left JOIN MPE_PRESTACIONDERECHO ON MPE_PRESTACIONDERECHO.CODESTADODERECHO = MPE_PRESTACIONECONOMICA.CODPRESTACIONDERECHO inner join mti_empleadoempresa on mti_empleadoempresa.codempleado =MPE_PRESTACIONECONOMICA.CODEMPLEADO ",
                };



                // Zero means no state filter. A set value is written into the text as a literal,
                // not as a parameter.
                if (modelo.codEstadoPrestacion != 0) {
                    joins.Add($" MPE_PRESTACIONECONOMICA.CODESTADOPRESTACION = { modelo.codEstadoPrestacion } ");

                }

                // Zero means no benefit-type filter.
                if (modelo.CodTipoPrestacion != 0) {
                    joins.Add($"MPE_PRESTACIONECONOMICA.CODTIPOPRESTACION = { modelo.CodTipoPrestacion } ");

                }


                // This condition is always added, so every search is limited to one identification
                // number. The "{0}" placeholder is bound to `NumeroIdentificacionEmpleado` in the
                // `FromSqlRaw` call below.
                joins.Add("mti_empleadoempresa.nroidentificacion = {0}");


                    return _contexto.ConsultaPrestacionFiltroItem.FromSqlRaw(selectSTR + PaginacionDinamica.ObtenerConsultaNativa(modelo, joins)[0], new object[] { modelo.NumeroIdentificacionEmpleado }).ToList();
            });
            return resultado;
        }

        /// <summary>
        /// Collects advances recorded on the employee's other benefits and excludes the benefit
        /// currently being processed. Both numbers are interpolated into the SQL text before
        /// `FromSqlRaw` sees it.
        /// </summary>
        public async Task<List<Anticipo>> SeleccionarAnticipos(decimal codEmpleado, decimal codPrestacionEconomicaActual)
        {
            return await _contexto.Anticipo.FromSqlRaw("SELECT PEA.* " +
                                                       "FROM MPE_PEANTICIPO PEA " +
                                                       "INNER JOIN MPE_PRESTACIONECONOMICA PE " +
                                                       "ON PEA.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA " +
                                                       $"WHERE PE.CODEMPLEADO = { codEmpleado } " +
                                                       $"AND PE.CODPRESTACIONECONOMICA <> { codPrestacionEconomicaActual } " +
                                                       $"AND PEA.CODPRESTACIONECONOMICA IN (SELECT CODPRESTACIONECONOMICA " +
                                                       $"FROM MPE_PRESTACIONECONOMICA " +
                                                       $"WHERE CODESTADOPRESTACION in (36, 37)) " +  // 36: "Verificada Ok" 37: "Pendiente Corrección"
                                                       $"AND PEA.CODTIPOEMBARGO = 999").ToListAsync(); // Descontable por Humano
        }

        public async Task<List<Anticipo>> SeleccionarAnticiposExternos(decimal codEmpleado)
        {
            // Reads advances from the VPP tables, producing one row per causal record joined to
            // its advance. The aliases rename the columns to the names the `Anticipo` entity
            // reads.
            return await _contexto.Anticipo.FromSqlRaw("SELECT CAU.CODPRESTACIONECONOMICA, CAU.CODCAUSACION AS CODCAUSACIONPRESTACION, CAU.CODTIPORMPPP AS CODTIPOANTICIPO, ANT.CODCAUSAREINTEGRO AS CODCAUSAREINTEGRO, CAU.VALTOTALREINTEGRO AS VALTOTAL, ANT.VALORTOTALANTICIPO AS VALORANTICIPO, ANT.VALORAPORTESANTICIPO AS VALORAPORTES, ANT.VALORINTANTICIPO AS VALORINT, ANT.VALORMORAANTICIPO AS VALORMORA, ANT.FECHAINICIO AS FECHAINICIO, ANT.FECHAFINAL FECHAFIN, ANT.CODMODALIDADANT " +
                                                        "FROM VPP_ANTICIPO ANT " +
                                                        "INNER JOIN VPP_ANTICIPO_CAUSAL CAU " +
                                                        "ON ANT.CODANTICIPO = CAU.CODANTICIPO " +
                                                        $"WHERE ANT.CODEMPLEADO = {codEmpleado}").ToListAsync();
        }

        public async Task<IList<ProcesoPrestacionPension_MPE>> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {

            // Returns every process row of the pension benefit, or an empty list.
            return await _contexto.ProcesoPrestacionPension_MPE.FromSqlInterpolated($"SELECT * FROM MPE_PROCESOPRESTACIONPENSION WHERE CODPRESTACION = {codPrestacion}").ToListAsync();
        }

        public PrestacionPension_MPE SeleccionarPrestacionPension(decimal codPrestacion)
        {
            return _contexto.PrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault();
        }

        public PensionRepresenLegal_MPE ObtenerPensionRepresentanteLegal(decimal codPrestacion)
        {
            return _contexto.PensionRepresenLegal_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault();
        }

        /// <summary>
        /// Uses the context the caller passes in, so the caller owns its lifetime. Both the alias
        /// code and the entry code must match.
        /// </summary>
        public AliasNumeroDet_MH SeleccionarAlias(string codAliasNumero, string codEntrada, PEParticularContexto contexto)
        {
            return contexto.AliasNumeroDet_MH.Where(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).FirstOrDefault();
        }

        public ProcesoPrestacionPension_MPE SeleccionarProcesoPrestacionPension(decimal codProcesoPrestacionPension)
        {
            // Returns null when the process code is not found.
            return _contexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacionPension).FirstOrDefault();
        }
    }
}
