/*
 * Builds a semicolon-delimited plain-text report of payroll amounts per employee from a request
 * whose parameters arrive as XML. Inicializar must run first: it stores the request code and
 * flags, creates the PeticionBD used for status updates, and deserializes the PeticionReporte
 * whose positional parameters every query reads. Ejecutar then has ObtenerDatosInforme prepare the
 * main grouped query, writes company heading lines and a column title row, and streams one line
 * per result row. Each row also takes vacation dates from a table loaded once by
 * ObtenerDatosVacantesTemporales and a concept description from ObtenerDatosConceptos. Progress,
 * completion and errors are all recorded as request states through bdPeticion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using EVROLIN.HG.BD;
using System.Xml.Serialization;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Report generator exposed through IArchivosPLanos. It inherits Motor from BaseBD and uses it
    /// for every connection, command and parameter. Its fields hold per-request state, so an
    /// instance works on whatever request was given to its most recent Inicializar call.
    /// </summary>
    public class InformacionExogenaNomina : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Runtime type name, used as the base file name given to inicializarGeneracionArchivo and
        /// as part of the error source passed to UtilHGPrc.EventoCatch.
        /// </summary>
        private string sNombreClase;
        /// <summary>
        /// Module code passed to UtilHGPrc.EventoCatch when a run fails; it is set in the
        /// constructor.
        /// </summary>
        private string sModulo;
        private string sEspacioNombres;
        /// <summary>
        /// Request identifier set by Inicializar; every CambiarEstado call and the final
        /// InsertarArchivoPlano use it.
        /// </summary>
        private Int64 CodPeticion;
        /// <summary>
        /// When true, each written line, headings and data alike, goes through
        /// ReemplazarCaracteresEspeciales before EscribirLinea.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Created in Inicializar; Ejecutar relies on it for every status change, including the
        /// error state, so Inicializar must run first.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Deserialized request parameters read by position. 0 and 1 are the start and end periods,
        /// with the year in the first four characters and the month in the next two; both also
        /// bound the payroll codes. 2 is the schema group, 3 the origin group and 4 the cost center
        /// prefix.
        /// </summary>
        private PeticionReporte oPeticionReporte;
        /// <summary>
        /// Raw parameter XML as given to Inicializar; the code here reads only the deserialized
        /// oPeticionReporte.
        /// </summary>
        String sParamXML = "";

        /// <summary>
        /// Passes the engine to BaseBD and derives the naming fields from the runtime type, so a
        /// subclass reports its own name and namespace.
        /// </summary>
        public InformacionExogenaNomina(Motor MotorBD)
            : base(MotorBD)
        {
            sNombreClase = GetType().Name;
            sEspacioNombres = GetType().Namespace;
            // The module code is the last two characters of the namespace, e.g.
            // "EvbeLio.Rpt.CL" gives "CL".
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }

        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload;
        /// Inicializar must already have been called.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Returns the distinct names of concepts in collection EXODESCNSAL that were liquidated
        /// for one employment link and payroll code inside the requested period, joined with ' - '.
        /// It opens its own connection on every call, and Ejecutar calls it once per output row.
        /// </summary>
        private string ObtenerDatosConceptos(Decimal numVinculacion, string codNomina)
        {
            string concepto = string.Empty;

            using (IDbConnection cnConsulta = Motor.CrearConnection())
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta))
            {
                string sfechas;
                // Period start is the first day of the month encoded in parameter 0; e.g. a value
                // starting '202403' gives 1 March 2024. The same parsing is repeated in the other
                // two query builders, so a change to the parameter format has to be made in all
                // three.
                DateTime pFechaInicio = new DateTime(int.Parse(oPeticionReporte.ResultadoParametro(0).ToString().Substring(0, 4)),
                    int.Parse(oPeticionReporte.ResultadoParametro(0).ToString().Substring(4, 2)), 1);
                DateTime pFechaFin = new DateTime(int.Parse(oPeticionReporte.ResultadoParametro(1).ToString().Substring(0, 4)),
                    int.Parse(oPeticionReporte.ResultadoParametro(1).ToString().Substring(4, 2)), 1);
                // Upper bound is one day after the date Fecha.UltimoDiaMes returns for the end
                // month; the filter below uses <=, so that bound itself is included.
                DateTime pUltDiaMes = Fecha.UltimoDiaMes(pFechaFin).AddDays(1);

                // Dates are inlined as SQL literals through Motor.Sql.Fecha, while the link and
                // payroll values below go in as command parameters.
                sfechas = " AND lq.Fecha >= " + Motor.Sql.Fecha(pFechaInicio) + " AND lq.Fecha <= " + Motor.Sql.Fecha(pUltDiaMes);

                dcConsulta.CommandText = " Select distinct(con.Concepto)\r\n" +
                                              "                FROM  Liquidacion_TCL lq\r\n" +
                                              "                  Inner Join ColeccionConcepto_TCL cc on lq.CodConcepto = cc.CodConcepto     \r\n" +
                                              "                  Inner Join Concepto_TCL con on lq.CodConcepto = con.CodConcepto       \r\n" +
                                              "                WHERE cc.codcoleccion = 'EXODESCNSAL' " +
                                              sfechas +
                                              " And lq.NumVinculacion = " + Motor.CrearParam(dcConsulta, "NumVinculacion", numVinculacion) +
                                              " And lq.CodNomina = " + Motor.CrearParam(dcConsulta, "CodNomina", codNomina);
                // Timeout in seconds; every query in this class uses the same value.
                dcConsulta.CommandTimeout = 1000;
                cnConsulta.Open();
                IDataReader drSel = Motor.EjecutarReader(dcConsulta);

                // Works like reading while rows remain: the first Read guards the empty case, then
                // each pass appends one name followed by ' - ' and advances.
                bool bNoExiste = false;
                if (drSel.Read())
                    while (bNoExiste == false)
                    {
                        concepto = concepto + drSel["Concepto"] + " - ";
                        if (!drSel.Read())
                            bNoExiste = true;
                    }

                dcConsulta.Dispose();
                drSel.Dispose();
                cnConsulta.Close();
            }

            // Removes two characters of the trailing separator; names A and B give 'A - B - ',
            // which becomes 'A - B ' with one space left. An empty result stays empty.
            concepto = concepto.Length > 2 ? concepto.Substring(0, concepto.Length - 2) : concepto;
            return concepto;
        }

        /// <summary>
        /// Loads into table 'Vacantes', per employment link, the earliest start and latest end of
        /// the vacations that begin inside the requested period and end after they start. Column 0
        /// is NumVinculacion, which Ejecutar makes the primary key for lookups.
        /// </summary>
        private DataTable ObtenerDatosVacantesTemporales()
        {
            DataSet dsDatos = new DataSet();
            using (IDbConnection cnConsulta = Motor.CrearConnection())
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta))
            {
                DateTime pFechaInicio = new DateTime(int.Parse(oPeticionReporte.ResultadoParametro(0).ToString().Substring(0, 4)),
                    int.Parse(oPeticionReporte.ResultadoParametro(0).ToString().Substring(4, 2)), 1);
                DateTime pFechaFin = new DateTime(int.Parse(oPeticionReporte.ResultadoParametro(1).ToString().Substring(0, 4)),
                    int.Parse(oPeticionReporte.ResultadoParametro(1).ToString().Substring(4, 2)), 1);
                // Same period bounds as in ObtenerDatosConceptos; here they limit FechaIni through
                // BETWEEN, which includes both ends.
                DateTime pUltDiaMes = Fecha.UltimoDiaMes(pFechaFin).AddDays(1);

                // Grouping merges several vacation spells of one link into a single span; spells
                // from 3 to 7 March and from 20 to 25 March give 3 March to 25 March.
                dcConsulta.CommandText = " Select NumVinculacion, Min(FechaIni) FechaIni, Max(FechaFin) FechaFin\r\n" +
                                                 " From VacacionesTomadas_TCL \r\n" +
                                                 " Where FechaIni between " + Motor.Sql.Fecha(pFechaInicio) + " And " + Motor.Sql.Fecha(pUltDiaMes) + " AND FechaFin > FechaIni " +
                                                 " Group By NumVinculacion";

                dcConsulta.CommandTimeout = 1000;
                cnConsulta.Open();
                IDbDataAdapter daCiudad = Motor.CrearDataAdapter(dcConsulta);
                Motor.CargarDatos(dsDatos, daCiudad, "Vacantes");
                dcConsulta.Dispose();
                cnConsulta.Close();
            }

            return dsDatos.Tables["Vacantes"];
        }

        /// <summary>
        /// Only prepares dcSel: it sets the text, creates the named parameters inside that text and
        /// assigns their values. It opens and executes nothing; Ejecutar runs the command
        /// afterwards on its own connection.
        /// </summary>
        private void ObtenerDatosInforme(IDbCommand dcSel)
        {
            DateTime pFechaInicio = new DateTime(int.Parse(oPeticionReporte.ResultadoParametro(0).ToString().Substring(0, 4)),
                int.Parse(oPeticionReporte.ResultadoParametro(0).ToString().Substring(4, 2)), 1);
            DateTime pFechaFin = new DateTime(int.Parse(oPeticionReporte.ResultadoParametro(1).ToString().Substring(0, 4)),
                int.Parse(oPeticionReporte.ResultadoParametro(1).ToString().Substring(4, 2)), 1);
            DateTime pUltDiaMes = Fecha.UltimoDiaMes(pFechaFin).AddDays(1);

            // Every amount column sums this signed value, so a collection entry with a negative
            // Signo subtracts its concept; Valor 100 with Signo -1 contributes -100.
            // SalarioIntegral becomes 'X' when its signed sum is not zero.
            string CnsVlr = "lq.Valor * cc.Signo";

            // Pivots liquidation rows into one column per EXO collection code through SUM(CASE
            // ...); rows from other collections add 0 to that column. Grouping by identity fields
            // plus codnomina, porcriesgo and codarea gives one line per employee and payroll code
            // for each risk and area combination. Pais comes from company 1 in Empresa_TPP, not
            // from the employee. NumeroHoras sums VN occasional novelties dated within each
            // liquidation's own date range, and its LEFT JOIN keeps rows that have none.
            dcSel.CommandText = " SELECT " +
                            Motor.Sql.Owner() + " AliasNumero_FRTH('EXOTIPODOC', em.codtipodocumento) as TipoDocumento, em.Numdocumento, " +
                            " em.Apellido1, em.Apellido2, em.Nombre1, em.Nombre2, em.Direccion, p1.Pais, d.Departamento, ci.Ciudad, em.Email, em.Telefono, em.Movil, " +
                            Motor.Sql.Owner() + " AliasNumero_FRTH('EXONIVCONTRAT', max(vd.codnivelcontratacion)) as NivelContratacion, " +
                        "   IAL.Valor CondicionEspecialTrabajador,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXODIASL' then " + CnsVlr + " ELSE 0 end) DiasTrabajados,\r\n" +
                        "   CASE WHEN SUM(CASE cc.codcoleccion WHEN 'EXOSALIN' then " + CnsVlr + " ELSE 0 end) <> 0 then 'X' else '' end as SalarioIntegral, " +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOSALBAS' then " + CnsVlr + " ELSE 0 end) SalarioBasico," + Motor.Sql.Owner() + "VALORBASICOEXO_FPCL(max(vd.numvinculacion)) basico,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOVALEXTRAS' then " + CnsVlr + " ELSE 0 end) ValorHorasExtras,\r\n" +
                        "   SUM(n.Valor) NumeroHoras,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOVALVIATICOS' then " + CnsVlr + " ELSE 0 end) ValorViaticos,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOPRIMASERV' then " + CnsVlr + " ELSE 0 end) PrimaServicios,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOINDEMVAC' then " + CnsVlr + " ELSE 0 end) IndemnizacionVacaciones,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOPRIMANSAL' then " + CnsVlr + " ELSE 0 end) PrimaTecnicaNoSalarial,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOBONIFIC' then " + CnsVlr + " ELSE 0 end) Bonificacion,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOSUBALIM' then " + CnsVlr + " ELSE 0 end) SubsidioAlimentacion,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOAUXTRANS' then " + CnsVlr + " ELSE 0 end) AuxilioTransporte,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOPRIMNAV' then " + CnsVlr + " ELSE 0 end) PrimaNavidad,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOPRIMVAC' then " + CnsVlr + " ELSE 0 end) PrimaVacaciones,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOPRIMASAL' then " + CnsVlr + " ELSE 0 end) PrimaTecnicaFactorSalarial,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOBONREC' then " + CnsVlr + " ELSE 0 end) BonificacionEspecialRecreacion,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOPRIMCOOR' then " + CnsVlr + " ELSE 0 end) PrimaCoordinacionSobresueldo,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOGASTREP' then " + CnsVlr + " ELSE 0 end) ValorGastosRepresentacion,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOVALNREM' then " + CnsVlr + " ELSE 0 end) ValorLicenciasNoRemunerados,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXODIASNREM' then " + CnsVlr + " ELSE 0 end) NumeroDiasNoRemunerados,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOVALREM' then " + CnsVlr + " ELSE 0 end) ValorLicenciasRemuneradas,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXODIASREM' then " + CnsVlr + " ELSE 0 end) NumeroDiasRemunerados,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOINCAPXEMP' then " + CnsVlr + " ELSE 0 end) IncapacidadAsumidaXEmpleador,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXODINCAPXEMP' then " + CnsVlr + " ELSE 0 end) DiasIncapacidadAsmXEmpleador,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOINCAPXARL' then " + CnsVlr + " ELSE 0 end) IncapacidadAsumidaXARL,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXODINCAPXARL' then " + CnsVlr + " ELSE 0 end) DiasIncapacidadAsumidaXARL,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOVLRDESCREM' then " + CnsVlr + " ELSE 0 end) ValorDescansoRemunerado,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXODIASVAC' then " + CnsVlr + " ELSE 0 end) DiasVacacionesDisfrutadas,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOVLRVAC' then " + CnsVlr + " ELSE 0 end) ValorVacacionesDisfrutadas,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOVLRVACPG' then " + CnsVlr + " ELSE 0 end) ValorVacacionesPagadas,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOVLRVACPGLIQ' then " + CnsVlr + " ELSE 0 end) ValorVacPagadasLiquidacion,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOVLRPGOTROS' then " + CnsVlr + " ELSE 0 end) ValorOtrosPagos,\r\n" +
                        "   lq.codnomina,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOCESAN' then " + CnsVlr + " ELSE 0 end) Cesantias,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOINTCESAN' then " + CnsVlr + " ELSE 0 end) InteresCesantias,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOPRIMAANT' then " + CnsVlr + " ELSE 0 end) PrimaAntiguedad,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOOTROS' then " + CnsVlr + " ELSE 0 end) Otros,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOTOTAL' then " + CnsVlr + " ELSE 0 end) Total,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOAPRSLDEMP' then " + CnsVlr + " ELSE 0 end) AporteSaludEmpleado,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOAPRPENEMP' then " + CnsVlr + " ELSE 0 end) AportePensionEmpleado,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOAPRFNDSOL' then " + CnsVlr + " ELSE 0 end) AporteFondoSolidaridad,\r\n" +
                        "   gr.porcriesgo,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXORETE383' then " + CnsVlr + " ELSE 0 end) RetencionArticulo383,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXORETE384' then " + CnsVlr + " ELSE 0 end) RetencionArticulo384,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOBASERETE' then " + CnsVlr + " ELSE 0 end) BaseRetencion,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOAPRAFC' then " + CnsVlr + " ELSE 0 end) AporteAFC,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOAPRPEN' then " + CnsVlr + " ELSE 0 end) AportePensionVoluntaria,\r\n" +
                        "   SUM(CASE cc.codcoleccion WHEN 'EXOOTRODEDUC' then " + CnsVlr + " ELSE 0 end) OtraDeduccionLaboral,\r\n" +
                        "   vd.codarea, max(vd.numvinculacion) numvinculacion, max(lq.Fecha) Fecha, " + Motor.Sql.DatePart2("max(lq.Fecha)", "month") + "Periodo\r\n" +
                        "   FROM  Liquidacion_TCL lq\r\n" +
                        "   Inner Join Empleado_TPP em on lq.CodEmpleado = em.CodEmpleado    \r\n" +
                      "Inner Join Ciudad_TH ci on ci.CodCiudad = em.CodCiudadResidencia\r\n" +
                      "Inner Join Departamento_TH d on d.CodDepartamento = ci.CodDepartamento\r\n" +
                        "   Inner Join VinculacionDet_TPP vd on vd.NumVinculacion = lq.NumVinculacion AND vd.VinculacionDet = lq.VinculacionDet     \r\n" +
                        "   Inner Join Vinculacion_TPP v on vd.CodEmpleado= v.CodEmpleado And vd.NumVinculacion = v.NumVinculacion\r\n" +
                        "   Inner Join LiquidacionBase_TCL lb on lb.CodNomina = lq.CodNomina AND lb.NumVinculacion = lq.NumVinculacion AND lb.NumVinculacion = vd.NumVinculacion\r\n" +
                        "   Inner Join GrupoRiesgo_TPP gr on vd.CodGrupoRiesgo = gr.CodGrupoRiesgo\r\n" +
                        "   Inner Join ColeccionConcepto_TCL cc on lq.CodConcepto = cc.CodConcepto and lq.claseconcepto = cc.claseconcepto  \r\n" +
                        "   Inner Join Coleccion_TH c on c.codColeccion = cc.CodColeccion   \r\n" +
                        "   Inner Join Concepto_TCL con on lq.CodConcepto = con.CodConcepto     \r\n" +
                        "   Left Join InfoAdicional_TPP IAL On IAL.CodEmpleado = em.CodEmpleado and IAL.CodInfoAdicionalTipo ='DINCA'\r\n" +
                        "   Left Join NovOcasional_TCL n on n.NumVinculacion = lq.NumVinculacion AND n.CodConcepto = lq.CodConcepto and n.ClaseConcepto = lq.ClaseConcepto and n.ClaseConcepto = 'VN' and n.fechaliquidacion between lq.fechaini and lq.fecha,  \r\n" +
                        "   Empresa_TPP emp \r\n" +
                        "Inner Join Pais_TH p1 on emp.CodPais = p1.CodPais\r\n" +
                        "   WHERE  emp.codempresa = 1 " +
                        "                         AND Exists (Select * From EsquemaGrupoDet_TCL eg Where eg.CodEsquema = vd.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(dcSel, "Esquemas") + ")" +
                        " AND Exists (Select * From GrupoProcedenciaDet_TCL p Where p.CodProcedencia = lq.CodProcedencia And p.CodGrupoProcedencia = " + Motor.CrearParam(dcSel, "Procedencias") + ")" +
                        " AND Lq.CODCENTROCOSTO like " + Motor.CrearParam(dcSel, "CentroCosto") +
                        " AND lq.CodNomina Between " + Motor.CrearParam(dcSel, "CodNominaIni") + " and " + Motor.CrearParam(dcSel, "CodNominaFin") + " " +
                        " AND cc.codcoleccion Like 'EXO%'\r\n" +
                        "   GROUP BY em.codtipodocumento, em.Numdocumento, em.Apellido1, em.Apellido2, em.Nombre1, em.Nombre2, em.Direccion, p1.Pais, d.Departamento, ci.Ciudad, \r\n" +
                        "em.Email, em.Telefono, em.Movil, IAL.Valor, lq.codnomina, gr.porcriesgo, vd.codarea";
            // Values are set only after CommandText is built, because the CrearParam calls inside
            // the text are what create these parameters on dcSel.
            dcSel.CommandTimeout = 1000;
            // Payroll codes are bounded by the raw period parameters; start '202401' and end
            // '202412' give codes between '202401' and '202412999999%'. Compared as text, longer
            // codes that begin with the end period still fall inside the range.
            Motor.ValorParam(dcSel, "CodNominaIni", oPeticionReporte.ResultadoParametro(0));
            Motor.ValorParam(dcSel, "CodNominaFin", oPeticionReporte.ResultadoParametro(1).ToString() + "999999%");
            // Schema and origin filters match by group through EXISTS, so one group value selects
            // every schema or origin listed in that group.
            Motor.ValorParam(dcSel, "Esquemas", oPeticionReporte.ResultadoParametro(2));
            Motor.ValorParam(dcSel, "Procedencias", oPeticionReporte.ResultadoParametro(3));
            // Cost center is a prefix match: the parameter gets a trailing '%' for the LIKE.
            Motor.ValorParam(dcSel, "CentroCosto", oPeticionReporte.ResultadoParametro(4) + "%");
        }

        /// <summary>
        /// Drives the whole export. The query is prepared before the output file is initialised,
        /// the headings are written before the data reader opens, and the request moves to
        /// Terminado only after the file is finished and inserted. Any exception is caught and
        /// recorded as an Error state instead of being propagated.
        /// </summary>
        public void Ejecutar()
        {
            // Every field, the last one included, is followed by this delimiter, so each data and
            // title line ends with ';'.
            String sDelimitador = ";";
            StringBuilder sLinea;

            // Owns the output file; inicializarGeneracionArchivo, EscribirLinea,
            // TerminarGeneracionArchivo and InsertarArchivoPlano are called on this one instance
            // in that order.
            HerramientasReportes hrHerramientas = new HerramientasReportes(Motor);

            using (IDbConnection cnConsulta = Motor.CrearConnection())
            using (IDbCommand dcSel = Motor.CrearCommand(cnConsulta))
            {
                try
                {
                    ObtenerDatosInforme(dcSel);
                    // Second argument is the class name plus 'XML'; bArchivoBase is the same flag
                    // later given to InsertarArchivoPlano.
                    hrHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);

                    //Ahora genero el resultado
                    cnConsulta.Open();
                    
                    //Busco Encabezado de Empresa
                    sLinea = new StringBuilder();
                    // Company heading: for each company row with code 1, the builder is cleared
                    // and refilled with the name and two fixed title lines, and each such row
                    // writes its own three-line block.
                    using (IDbCommand dcEmpresa = Motor.CrearCommand())
                    {
                        dcEmpresa.CommandText = "select emp.empresa from Empresa_TPP emp where emp.codempresa = 1";
                        dcEmpresa.Connection = cnConsulta;
                        using (IDataReader drEmpresa = dcEmpresa.ExecuteReader())
                        {
                            while (drEmpresa.Read())
                            {
                                sLinea.Remove(0, sLinea.Length);
                                sLinea.AppendLine(drEmpresa.GetValue(0).ToString());
                                sLinea.AppendLine("RELACION DE INFORMACION A REPORTAR A LA DIAN POR EMPLEADO");
                                sLinea.AppendLine("SEGÚN  RESOLUCION NÚMERO 000220 de 2014 DIAN y según Art. 631- 3 del Estatuto Tributario");
                                // Replacement can hand back a different builder, hence the
                                // reassignment.
                                if (bCterEspeciales)
                                    sLinea = hrHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                                hrHerramientas.GenerarNodoGuia(drEmpresa);
                                hrHerramientas.EscribirLinea(sLinea, true, true);
                            }
                        }
                    }

                    // Column title row. Fields are positional, so the order here has to follow the
                    // order of the appends in the data loop.
                    sLinea = new StringBuilder();
                    sLinea.AppendLine("IT" + sDelimitador +
                    "DOCUMENTO CC. CE. TI" + sDelimitador +
                    "No IDENTIFICACION" + sDelimitador +
                    "PRIMER APELLIDO" + sDelimitador +
                    "SEGUNDO APELLIDO" + sDelimitador +
                    "PRIMER NOMBRE" + sDelimitador +
                    "OTRO NOMBRES" + sDelimitador +
                    "DIRECCION (Domicilio)" + sDelimitador +
                    "PAIS" + sDelimitador +
                    "DEPARTAMENTO" + sDelimitador +
                    "MUNICIPIO" + sDelimitador +
                    "CORREO ELECTRONICO (personal)" + sDelimitador +
                    "TELEFONO FIJO" + sDelimitador +
                    "TELEFONO CELULAR" + sDelimitador +
                    "Tipo de vinculación" + sDelimitador +
                    "Condición especial del trabajador" + sDelimitador +
                    "NUMERO DE DIAS TRABAJADOS" + sDelimitador +
                    "SALARIO INTEGRAL" + sDelimitador +
                    "SALARIO BASICO" + sDelimitador +
                    "SUELDO BASICO" + sDelimitador +
                    "VR HORAS EXTRA DIUNAS NOCTURNAS" + sDelimitador +
                    "Número de Horas" + sDelimitador +
                    "VR. VIATICOS" + sDelimitador +
                    "PRIMA SERVICIOS" + sDelimitador +
                    "INDEMNIZACION VACACIONES" + sDelimitador +
                    "PPRIMA TECNICA NO SALARIAL" + sDelimitador +
                    "BONIFICACION" + sDelimitador +
                    "SUBSIDIO ALIMENTACION" + sDelimitador +
                    "AUXILIO TRANSPORTE" + sDelimitador +
                    "PRIMA DE NAVIDAD" + sDelimitador +
                    "PRIMA DE VACACIONES" + sDelimitador +
                    "PRIMA TECNICA FACTOR SALARIAL" + sDelimitador +
                    "BONIFICACION ESPECIAL RECREACION" + sDelimitador +
                    "PRIMA COORDINACION sobresueldo" + sDelimitador +
                    "VR. GASTOS DE REPRESENTACION" + sDelimitador +
                    "VR. LICENCIAS SUSPENSIONES PERMISOS NO REMUNERADOS" + sDelimitador +
                    "NUMERO DIAS LICENCIAS SUSPENSIONES PERMISOS NO REMUNERADOS" + sDelimitador +
                    "VR. LICENCIAS SUSPENSIONES PERMISOS REMUNERADOS" + sDelimitador +
                    "NUMERO DIAS LICENCIAS SUSPENSIONES PERMISOS NO REMUNERADOS" + sDelimitador +
                    "VR. INCAPCIDAD ASUMIDA POR EL EMPLEADOR" + sDelimitador +
                    "NUMERO DIAS INCAPACIDAD ASUMIDA POR EL EMPLEADOR" + sDelimitador +
                    "VR DIAS INCACIDAD ASUMIDOS POR LA ARL O EPS" + sDelimitador +
                    "NUMERO DIAS DE INCAPACIDAD ASUMIDA POR LA ARL O EPS" + sDelimitador +
                    "VR. DESCANSO REMUNERADO / SUELDO VACACIONES" + sDelimitador +
                    "NUMERO DIAS DE VACACIONES EN DISFRUTADAS" + sDelimitador +
                    "VR. VACACIONES DISFRUTADAS" + sDelimitador +
                    "FECHA INICIO VACACIONES" + sDelimitador +
                    "FECHA FINALIZACION DE VACACIONES DISFRUTADAS" + sDelimitador +
                    "VR VACACIONES COMPENSADAS EN DINERO" + sDelimitador +
                    "VR VACACIONES PAGADAS EN DINERO POR LIQUIDACION" + sDelimitador +
                    "OTROS VALORES PAGOS NO CONSTITUTIVOS DE SALARIO (PREMIOS)" + sDelimitador +
                    "DESCRIPCION  DE PAGSO NO CONSTITUTIVOS EN SALARIO" + sDelimitador +
                    "CESANTIAS" + sDelimitador +
                    "INTERESES DE CESANTIAS" + sDelimitador +
                    "PRIMA DE ACTIGUEDAD" + sDelimitador +
                    "OTROS" + sDelimitador +
                    "TOTAL" + sDelimitador +
                    "APORTE SALUD EMPLEADO" + sDelimitador +
                    "APORTE PENSION EMPLEADO" + sDelimitador +
                    "APORTE FONDO DE SOLIDARIDAD" + sDelimitador +
                    "% ARL" + sDelimitador +
                    "RETENCION PRACTICADA ART. 383" + sDelimitador +
                    "RETENCION PRACTICADA ART. 384" + sDelimitador +
                    "BASE DE RETENCION" + sDelimitador +
                    "APORTE AFC" + sDelimitador +
                    "APORTE PENSION VOLUNTARIA" + sDelimitador +
                    "OTRA DEDUCCION LABORAL" + sDelimitador +
                    "ADMINISTRATIVO / OPERATIVO" + sDelimitador +
                    "PERIODO" + sDelimitador);
                    hrHerramientas.EscribirLinea(sLinea, true, false);
                    // Runs the command prepared by ObtenerDatosInforme on cnConsulta, which is
                    // already open at this point.
                    IDataReader drSel = Motor.EjecutarReader(dcSel);
                    // Row counter used both as the IT column and to space out progress updates.
                    int iIdentificador = 0;

                    // Vacation table is fetched lazily on the first data row, so an empty result
                    // never runs that query; bVacantes keeps it to one load per run.
                    DataTable dtVacantes = new DataTable();
                    bool bVacantes = false;

                    while (drSel.Read())
                    {
                        sLinea.Clear();

                        if (!bVacantes)
                        {
                            dtVacantes = ObtenerDatosVacantesTemporales();
                            try
                            {
                                // NumVinculacion becomes the key that Rows.Find searches; an
                                // exception while setting it is caught and discarded.
                                dtVacantes.PrimaryKey = new DataColumn[1] { dtVacantes.Columns[0] };
                            }
                            catch (Exception exc)
                            {
                                string errorExc = exc.Message;
                            }
                            bVacantes = true;
                        }

                        // Status is written on row 1 and then on every 500th row (500, 1000, ...),
                        // which limits status writes on large results.
                        iIdentificador++;
                        if (iIdentificador == 1 || iIdentificador % 500 == 0)
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iIdentificador.ToString());

                        sLinea.Append(iIdentificador.ToString() + sDelimitador);
                        sLinea.Append(drSel["TipoDocumento"].ToString() + sDelimitador);
                        sLinea.Append(drSel["Numdocumento"].ToString() + sDelimitador);
                        sLinea.Append(drSel["Apellido1"].ToString() + sDelimitador);
                        sLinea.Append(drSel["Apellido2"].ToString() + sDelimitador);
                        sLinea.Append(drSel["Nombre1"].ToString() + sDelimitador);
                        sLinea.Append(drSel["Nombre2"].ToString() + sDelimitador);
                        sLinea.Append(drSel["Direccion"].ToString() + sDelimitador);
                        sLinea.Append(drSel["Pais"].ToString() + sDelimitador);
                        sLinea.Append(drSel["Departamento"].ToString() + sDelimitador);
                        sLinea.Append(drSel["Ciudad"].ToString() + sDelimitador);
                        sLinea.Append(drSel["Email"].ToString() + sDelimitador);
                        sLinea.Append(drSel["Telefono"].ToString() + sDelimitador);
                        sLinea.Append(drSel["Movil"].ToString() + sDelimitador);
                        sLinea.Append(drSel["NivelContratacion"].ToString() + sDelimitador);
                        sLinea.Append(drSel["CondicionEspecialTrabajador"].ToString() + sDelimitador);
                        sLinea.Append(drSel["DiasTrabajados"].ToString() + sDelimitador);
                        sLinea.Append(drSel["SalarioIntegral"].ToString() + sDelimitador);
                        sLinea.Append(drSel["SalarioBasico"].ToString() + sDelimitador);
                        // Money columns are written with two decimals, and a null becomes 0.00;
                        // 1234.5 is written as '1234.50' with the current culture's decimal
                        // separator. Columns appended through ToString keep their own formatting,
                        // and a null there gives an empty field.
                        Decimal nSueldoBasico = drSel["basico"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["basico"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nSueldoBasico) + sDelimitador);
                        Decimal nValorHoras = drSel["ValorHorasExtras"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["ValorHorasExtras"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nValorHoras) + sDelimitador);
                        sLinea.Append(drSel["NumeroHoras"].ToString() + sDelimitador);
                        sLinea.Append(drSel["ValorViaticos"].ToString() + sDelimitador);
                        Decimal nPrimaServicio = drSel["PrimaServicios"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["PrimaServicios"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nPrimaServicio) + sDelimitador);
                        Decimal nVacIndem = drSel["IndemnizacionVacaciones"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["IndemnizacionVacaciones"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nVacIndem) + sDelimitador);
                        Decimal nPrimaTecNoSal = drSel["PrimaTecnicaNoSalarial"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["PrimaTecnicaNoSalarial"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nPrimaTecNoSal) + sDelimitador);
                        Decimal nBonif = drSel["Bonificacion"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["Bonificacion"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nBonif) + sDelimitador);
                        Decimal nAlim = drSel["SubsidioAlimentacion"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["SubsidioAlimentacion"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nAlim) + sDelimitador);
                        Decimal nAuxTrans = drSel["AuxilioTransporte"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["AuxilioTransporte"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nAuxTrans) + sDelimitador);
                        Decimal nPrimNav = drSel["PrimaNavidad"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["PrimaNavidad"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nPrimNav) + sDelimitador);
                        Decimal nPrimVac = drSel["PrimaVacaciones"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["PrimaVacaciones"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nPrimVac) + sDelimitador);
                        Decimal nPrimaFSal = drSel["PrimaTecnicaFactorSalarial"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["PrimaTecnicaFactorSalarial"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nPrimaFSal) + sDelimitador);
                        Decimal nBonifEsp = drSel["BonificacionEspecialRecreacion"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["BonificacionEspecialRecreacion"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nBonifEsp) + sDelimitador);
                        Decimal nPrimCoord = drSel["PrimaCoordinacionSobresueldo"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["PrimaCoordinacionSobresueldo"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nPrimCoord) + sDelimitador);
                        Decimal nGastRepr = drSel["ValorGastosRepresentacion"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["ValorGastosRepresentacion"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nGastRepr) + sDelimitador);
                        Decimal nLicNoRem = drSel["ValorLicenciasNoRemunerados"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["ValorLicenciasNoRemunerados"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nLicNoRem) + sDelimitador);
                        sLinea.Append(drSel["NumeroDiasNoRemunerados"].ToString() + sDelimitador);
                        Decimal nLicRem = drSel["ValorLicenciasRemuneradas"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["ValorLicenciasRemuneradas"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nLicRem) + sDelimitador);
                        sLinea.Append(drSel["NumeroDiasRemunerados"].ToString() + sDelimitador);
                        Decimal nIncEmp = drSel["IncapacidadAsumidaXEmpleador"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["IncapacidadAsumidaXEmpleador"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nIncEmp) + sDelimitador);
                        sLinea.Append(drSel["DiasIncapacidadAsmXEmpleador"].ToString() + sDelimitador);
                        Decimal nIncARL = drSel["IncapacidadAsumidaXARL"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["IncapacidadAsumidaXARL"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nIncARL) + sDelimitador);
                        sLinea.Append(drSel["DiasIncapacidadAsumidaXARL"].ToString() + sDelimitador);
                        Decimal nDescRem = drSel["ValorDescansoRemunerado"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["ValorDescansoRemunerado"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nDescRem) + sDelimitador);
                        sLinea.Append(drSel["DiasVacacionesDisfrutadas"].ToString() + sDelimitador);
                        Decimal nVacDif = drSel["ValorVacacionesDisfrutadas"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["ValorVacacionesDisfrutadas"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nVacDif) + sDelimitador);

                        #region Conceptos de vacaciones
                        // Looks up the vacation span for this row's employment link by its
                        // numvinculacion text.
                        DataRow drVacantes = dtVacantes.Rows.Find(((IDataRecord)drSel)["numvinculacion"].ToString());
                        if (drVacantes != null)
                        {
                            // Dates are shown only when the vacation starts or ends in the same
                            // month number as this row's latest liquidation date; years are not
                            // compared. A span from 28/03/2024 to 10/04/2024 on a row dated in
                            // April writes '28/03/2024;10/04/2024;', while on a row dated in May
                            // it writes ';;'.
                            DateTime fechaSel = DateTime.Parse(((IDataRecord)drSel)["Fecha"].ToString());
                            DateTime vIni = DateTime.Parse(drVacantes["FechaIni"].ToString());
                            DateTime vFin = DateTime.Parse(drVacantes["FechaFin"].ToString());
                            if (vIni.Month == fechaSel.Month || vFin.Month == fechaSel.Month)
                            {
                                sLinea.Append((drVacantes["FechaIni"] != DBNull.Value ? ((DateTime)drVacantes["FechaIni"]).ToString("dd/MM/yyyy") : "") + sDelimitador);
                                sLinea.Append((drVacantes["FechaFin"] != DBNull.Value ? ((DateTime)drVacantes["FechaFin"]).ToString("dd/MM/yyyy") : "") + sDelimitador);
                            }
                            else
                            {
                                // Two empty fields keep the later columns aligned.
                                sLinea.Append(sDelimitador + sDelimitador);
                            }
                        }
                        else
                        {
                            // No vacation span for this link, so the same two empty fields are
                            // written.
                            sLinea.Append(sDelimitador + sDelimitador);
                        }
                        #endregion

                        Decimal nVacPag = drSel["ValorVacacionesPagadas"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["ValorVacacionesPagadas"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nVacPag) + sDelimitador);
                        Decimal nVacPagLiq = drSel["ValorVacPagadasLiquidacion"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["ValorVacPagadasLiquidacion"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nVacPagLiq) + sDelimitador);
                        Decimal nOtrosPag = drSel["ValorOtrosPagos"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["ValorOtrosPagos"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nOtrosPag) + sDelimitador);
                        // Description of non-salary payments, from a separate query per row keyed
                        // by this row's numvinculacion and codnomina and limited to the request
                        // period.
                        sLinea.Append(ObtenerDatosConceptos((Decimal)((IDataRecord)drSel)["numvinculacion"], ((IDataRecord)drSel)["codnomina"].ToString()) + sDelimitador);
                        Decimal nCes = drSel["Cesantias"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["Cesantias"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nCes) + sDelimitador);
                        Decimal nIntCes = drSel["InteresCesantias"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["InteresCesantias"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nIntCes) + sDelimitador);
                        Decimal nPrimaAnt = drSel["PrimaAntiguedad"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["PrimaAntiguedad"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nPrimaAnt) + sDelimitador);
                        Decimal nOtros = drSel["Otros"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["Otros"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nOtros) + sDelimitador);
                        Decimal nTotal = drSel["Total"] != DBNull.Value ? (Decimal)((IDataRecord)drSel)["Total"] : 0;
                        sLinea.Append(String.Format("{0:0.00}", nTotal) + sDelimitador);
                        // Contribution, retention and deduction amounts are written with their
                        // database formatting, not the two-decimal format used for the earlier
                        // money columns.
                        sLinea.Append(drSel["AporteSaludEmpleado"].ToString() + sDelimitador);
                        sLinea.Append(drSel["AportePensionEmpleado"].ToString() + sDelimitador);
                        sLinea.Append(drSel["AporteFondoSolidaridad"].ToString() + sDelimitador);
                        sLinea.Append(drSel["porcriesgo"].ToString() + sDelimitador);
                        sLinea.Append(drSel["RetencionArticulo383"].ToString() + sDelimitador);
                        sLinea.Append(drSel["RetencionArticulo384"].ToString() + sDelimitador);
                        sLinea.Append(drSel["BaseRetencion"].ToString() + sDelimitador);
                        sLinea.Append(drSel["AporteAFC"].ToString() + sDelimitador);
                        sLinea.Append(drSel["AportePensionVoluntaria"].ToString() + sDelimitador);
                        sLinea.Append(drSel["OtraDeduccionLaboral"].ToString() + sDelimitador);
                        // Area code, followed by the value Motor.Sql.DatePart2 computes from
                        // max(lq.Fecha) with 'month'.
                        sLinea.Append(drSel["codarea"].ToString() + sDelimitador);
                        sLinea.Append(drSel["Periodo"].ToString() + sDelimitador);
                        // GenerarNodoGuia receives the reader while it is positioned on this row,
                        // before the line is written.
                        hrHerramientas.GenerarNodoGuia(drSel);
                        if (bCterEspeciales)
                            sLinea = hrHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                        hrHerramientas.EscribirLinea(sLinea, true, false);
                    }

                    // After the loop the file is finished, then inserted under CodPeticion with
                    // extension 'txt', and only then is the request marked finished. Each step is
                    // announced first, so after a failure the status shows the last step reached.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    hrHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    hrHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (ApplicationException exc)
                {
                    // Both handlers record the same Error state with the text returned by
                    // UtilHGPrc.EventoCatch, tagged with the module code and the full class name;
                    // the exception is not rethrown.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, exc, sModulo, sEspacioNombres + "." + sNombreClase));
                }
                catch (Exception exc)
                {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, exc, sModulo, sEspacioNombres + "." + sNombreClase));
                }
                finally
                {
                    // Closes the shared connection whether or not generation succeeded.
                    if (cnConsulta.State == ConnectionState.Open)
                        cnConsulta.Close();
                }
            }
        }

        #region IArchivosPlanos

        /// <summary>
        /// Must run before Ejecutar. It stores the request flags, creates the status writer, marks
        /// the request 'Iniciando...' and only then deserializes the parameters, so if
        /// deserialization throws, the request is already in process state.
        /// </summary>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
        }

        #endregion
    }
}
