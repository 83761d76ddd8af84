/*
 * Reads and writes the data behind the Fia_TCL contribution forms over one connection, cnBD. It
 * fills tables of the dsFia dataset, reads single values about a vinculación for a date range,
 * counts header rows by state, and inserts, updates or deletes form rows. Most methods reuse
 * commands held as fields, setting only parameter values through Motor.ValorParam before running
 * them, so those commands need their SQL text and parameters in place before any call. The other
 * methods build a local command on cnBD, write its SQL inline, run it and dispose it. Dispose
 * releases the connection, the dataset and the field commands together.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using EVROLIN.HG.Comun;
using Fecha = EVROLIN.HG.Comun.Fecha;

namespace EvbeLio.CL.BD
{
    public partial class FiaBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Releases the connection, dataset and field commands when disposing is true, clears the
        /// same references in both cases, then hands off to BaseBD. Each field is disposed without
        /// a null check, so every one listed must be assigned when Dispose(true) runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.cnBD.Dispose();
                this.dsFia.Dispose();
                this.dcSelFia.Dispose();
                this.dcSelAfiModo.Dispose();
                this.dcSelTarArp.Dispose();
                this.dcInsFiaDet.Dispose();
                this.dcSelFondoEmp.Dispose();
                this.dcSelFondoEmpDoc.Dispose();
                this.dcInsFia.Dispose();
                this.dcUpdFia.Dispose();
                this.dcUpFiaEstado.Dispose();
                this.dcSelVinc.Dispose();
                this.dcDelFiaEnca.Dispose();
                this.dcDelFiaDet.Dispose();
                this.dcDelFiaAfp.Dispose();
                this.dcDelFiaEps.Dispose();
                this.dcDelFiaArp.Dispose();
                this.dcDelFiaCcf.Dispose();
                this.dcDelFiaEsap.Dispose();
                this.dcDelFiaIcbf.Dispose();
                this.dcDelFiaMen.Dispose();
                this.dcDelFiaSena.Dispose();
                this.dcDelFiaTotal.Dispose();
                this.dcDelFiaBeneficiarioUPC.Dispose();
                this.dcDelFia.Dispose();
                this.dcInsAfp.Dispose();
                this.dcInsEps.Dispose();
                this.dcInsArp.Dispose();
                this.dcInsCcF.Dispose();
                this.dcInsEsap.Dispose();
                this.dcInsIcbf.Dispose();
                this.dcInsMen.Dispose();
                this.dcInsSena.Dispose();
                this.dcInsTotal.Dispose();
                this.dcSelProLiq.Dispose();
                this.dcSelFxEmp.Dispose();
                this.dcSelFxEmpDoc.Dispose();
                this.dcSelFechaAux.Dispose();
                this.dcSelParCiudad.Dispose();
                this.dcSelNovRet.Dispose();
                this.dcSelNovRetN.Dispose();
                this.dcSelEstados.Dispose();
                this.dcSelCuentaArp.Dispose();
                this.dcSelNivelContra.Dispose();
                this.dcSelNovVct.Dispose();
                this.dcSelFiaDet.Dispose();
                this.dcInsFiaBeneficiarioUPC.Dispose();
                this.dcUpdEstadoFia.Dispose();
                this.dcUpdEstadoFiaDet.Dispose();
                this.dcUpdEstadoFiaSF.Dispose();
            }

            // The references are set to null even when disposing is false, where the objects are
            // left for the garbage collector instead of being disposed here.
            this.cnBD = null;
            this.dsFia = null;
            this.dcSelFia = null;
            this.dcUpFiaEstado = null;
            this.dcSelNovVct = null;
            this.dcSelNivelContra = null;
            this.dcSelTarArp = null;
            this.dcSelCuentaArp = null;
            this.dcSelEstados = null;
            this.dcSelNovRet = null;
            this.dcSelNovRetN = null;
            this.dcSelParCiudad = null;
            this.dcSelFxEmp = null;
            this.dcSelFxEmpDoc = null;
            this.dcSelProLiq = null;
            this.dcUpdFia = null;
            this.dcInsAfp = null;
            this.dcInsEps = null;
            this.dcInsArp = null;
            this.dcInsCcF = null;
            this.dcInsEsap = null;
            this.dcInsIcbf = null;
            this.dcInsMen = null;
            this.dcInsSena = null;
            this.dcInsTotal = null;
            this.dcInsFia = null;
            this.dcInsFiaDet = null;
            this.dcSelFondoEmp = null;
            this.dcSelFondoEmpDoc = null;
            this.dcSelVinc = null;
            this.dcDelFiaDet = null;
            this.dcDelFiaAfp = null;
            this.dcDelFiaEps = null;
            this.dcDelFiaArp = null;
            this.dcDelFiaCcf = null;
            this.dcDelFiaEsap = null;
            this.dcDelFiaIcbf = null;
            this.dcDelFiaMen = null;
            this.dcDelFiaSena = null;
            this.dcDelFiaTotal = null;
            this.dcDelFiaBeneficiarioUPC = null;
            this.dcDelFia = null;
            this.dcDelFiaEnca = null;
            this.dcSelAfiModo = null;
            this.dcSelFechaAux = null;
            this.dcSelFiaDet = null;
            this.dcInsFiaBeneficiarioUPC = null;
            this.dcUpdEstadoFia = null;
            this.dcUpdEstadoFiaDet = null;
            this.dcUpdEstadoFiaSF = null;

            // Base class disposal runs last, after this class has let go of its own objects.
            base.Dispose(disposing);
        }


        /// <summary> Cargar datos en fondo empresa </summary>
        /// <param name="CodEsquema">Codigo del esquema</param>
        /// <param name="FechaIni"> Fecha Inicial</param>
        /// <param name="FechaFin"> Fecha Final </param>
        public void CargarFondoEmpresa(decimal CodEsquema, DateTime FechaIni, DateTime FechaFin)
        {
            // Values are set by name on the shared field command, and they stay on it until the
            // next call overwrites them.
            Motor.ValorParam(this.dcSelFxEmp, "FechaIni", FechaIni);
            Motor.ValorParam(this.dcSelFxEmp, "FechaFin", FechaFin);
            Motor.ValorParam(this.dcSelFxEmp, "CodEsquema", CodEsquema);

            // Rows go into dsFia.FondoEmpresa. CargarFondoEmpresaDoc fills the same table from
            // dcSelFxEmpDoc, so callers read that one table whichever of the two methods ran.
            Motor.CargarDatos(this.dsFia.FondoEmpresa, this.dcSelFxEmp);
        }

        /// <summary> Cargar datos en fia detalle </summary>
        /// <param name="Periodo">periodo</param>
        /// <param name="NumVinculacion">numero de vinculacion</param>
        /// <param name="iSecFormulario">0 si es regular, otro número si es complementaria</param>
        public void SeleccionarFiaDet(string Periodo, decimal NumVinculacion, int iSecFormulario)
        {
            // The three values select the detail rows of one form for one vinculación, and the
            // rows land in dsFia.FiaDet_TCL.
            Motor.ValorParam(dcSelFiaDet, "Periodo", Periodo);
            Motor.ValorParam(dcSelFiaDet, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcSelFiaDet, "iSecFormulario", iSecFormulario);
            Motor.CargarDatos(dsFia.FiaDet_TCL, dcSelFiaDet);
        }

        /// <summary> Cargar datos en fondo empresa Documento </summary>
        /// <param name="CodEsquema">Codigo del esquema</param>
        /// <param name="FechaIni"> Fecha Inicial</param>
        /// <param name="FechaFin"> Fecha Final </param>
        public void CargarFondoEmpresaDoc(decimal CodEsquema, DateTime FechaIni, DateTime FechaFin)
        {
            // Same parameters and target table as CargarFondoEmpresa; only the command differs,
            // dcSelFxEmpDoc in place of dcSelFxEmp.
            Motor.ValorParam(this.dcSelFxEmpDoc, "FechaIni", FechaIni);
            Motor.ValorParam(this.dcSelFxEmpDoc, "FechaFin", FechaFin);
            Motor.ValorParam(this.dcSelFxEmpDoc, "CodEsquema", CodEsquema);

            Motor.CargarDatos(this.dsFia.FondoEmpresa, this.dcSelFxEmpDoc);
        }

        /// <summary> Cargar datos en Variable de Esquema </summary>
        /// <param name="CodEsquema">Codigo del esquema</param>
        /// <param name="FechaIni"> Fecha Inicial</param>
        /// <param name="FechaFin"> Fecha Final </param>
        public void cargarVariableEsquema(decimal CodEsquema, DateTime FechaIni, DateTime FechaFin, string cVarPrTodas)
        {
            // cVarPrTodas is pasted into the IN list as raw text, so it must already be a
            // comma-separated list of SQL values, for example 12,15,20. The date test keeps rows
            // whose validity overlaps the range: start on or before FechaFin, and end on or after
            // FechaIni or open. A row running from mid-December to the tenth of January overlaps a
            // January range. Rows with no CodEsquema apply to every schema, and the ORDER BY sorts
            // them as 0.
            IDbCommand dcSelVarEsq = Motor.CrearCommand(this.cnBD);
            dcSelVarEsq.CommandText = " Select CodVariable,Valor from VariableEsquema_TCL where CodVariable in(" + cVarPrTodas + ")" +
            " and FechaIni <=" + Motor.CrearParam(dcSelVarEsq, "FechaFin") + " and (FechaFin >= " + Motor.CrearParam(dcSelVarEsq, "FechaIni") + " or FechaFin is null)" +
            " and (CodEsquema =" + Motor.CrearParam(dcSelVarEsq, "CodEsquema") +
            " or CodEsquema is null) order by " + Motor.Sql.SiNulo("CodEsquema", "0");
            Motor.ValorParam(dcSelVarEsq, "FechaIni", FechaIni);
            Motor.ValorParam(dcSelVarEsq, "FechaFin", FechaFin);
            Motor.ValorParam(dcSelVarEsq, "CodEsquema", CodEsquema);
            Motor.CargarDatos(this.dsFia.VariableEsquema_TCL, dcSelVarEsq);
            // The command belongs to this call alone and is released once VariableEsquema_TCL has
            // been filled.
            dcSelVarEsq.Dispose(); dcSelVarEsq = null;
        }

        /// <summary>
        /// Verifica si tiene estados
        /// </summary>
        public decimal RegistrosXEstado(string Periodo, string PeriodoProceso, int CodPlanillaTipo, int CodTipo, string Estados, decimal SecFormulario = 0)
        {
            // Counts Fia_TCL header rows that match the period, process period, form type and type
            // and whose Estado is in the list. Estados is spliced in as text, for example 'A','P',
            // so callers must quote each value themselves.
            using (IDbCommand dcSelRegXEst = Motor.CrearCommand(this.cnBD))
            {
                dcSelRegXEst.CommandText = "SELECT COUNT(*) " +
                    "FROM Fia_TCL f WHERE f.Periodo = " + Motor.CrearParam(dcSelRegXEst, "Periodo", Periodo) +
                    " AND f.PeriodoProceso = " + Motor.CrearParam(dcSelRegXEst, "PeriodoProceso", PeriodoProceso) +
                    " AND f.CodPlanillaTipo = " + Motor.CrearParam(dcSelRegXEst, "CodPlanillaTipo", CodPlanillaTipo) +
                   " AND f.CodTipo = " + Motor.CrearParam(dcSelRegXEst, "CodTipo", CodTipo) +
                  " AND f.Estado IN (" + Estados + ")";

                // Only form type 3 adds a filter on SECFORMULARIOREF, written into the SQL as the
                // number's text. For every other type SecFormulario, 0 by default, has no effect.
                if (CodPlanillaTipo.Equals(3)) dcSelRegXEst.CommandText += " AND F.SECFORMULARIOREF = " + SecFormulario.ToString();

                // 0 is passed to LeerEscalar as the fallback value, and the scalar goes through
                // its text form before it is parsed as a decimal.
                return decimal.Parse(Motor.LeerEscalar(dcSelRegXEst, 0).ToString());
            }
        }

        /// <summary> Insertar datos en la secuencia de FiaSecFormulario </summary>
        /// <param name="Periodo">periodo</param>
        /// <param name="PeriodoProceso">Periodo que hace referencia a la novedad</param>
        /// <param name="CodPlanillaTipo">Codigo del tipo PlaniilaTipo</param>
        /// <param name="CodTipo">Codigo del tipo de la planilla</param>
        /// <param name="SecFormularioIni">secuencia del formulario inicio</param>
        /// <param name="SecFormularioFin">secuencia del formulario fin</param>
        /// <param name="EsUsada">Si esta usada</param>
        public void InsertarFiaSecFormulario(string Periodo, string PeriodoProceso, string CodPlanillaTipo, string CodTipo, decimal SecFormularioIni, decimal SecFormularioFin, string EsUsada, decimal Secuencia)
        {
            // The CrearParam overload used here both places the parameter in the SQL text and
            // gives it its value, so no ValorParam calls follow. Each call inserts one row.
            // CodPlanillaTipo and CodTipo arrive as strings here, while other methods take them as
            // int.
            using (IDbCommand dcInsFiaSecFormulario = Motor.CrearCommand(cnBD))
            {
                dcInsFiaSecFormulario.CommandText = "INSERT INTO FiaSecFormulario_TCL (Periodo, PeriodoProceso, CodPlanillaTipo, CodTipo, SecFormularioIni, SecFormularioFin, EsUsada, Secuencia) " +
                    "VALUES (" +
                    Motor.CrearParam(dcInsFiaSecFormulario, "Periodo", Periodo) + "," +
                    Motor.CrearParam(dcInsFiaSecFormulario, "PeriodoProceso", PeriodoProceso) + "," +
                    Motor.CrearParam(dcInsFiaSecFormulario, "CodPlanillaTipo", CodPlanillaTipo) + "," +
                    Motor.CrearParam(dcInsFiaSecFormulario, "CodTipo", CodTipo) + "," +
                    Motor.CrearParam(dcInsFiaSecFormulario, "SecFormularioIni", SecFormularioIni) + "," +
                    Motor.CrearParam(dcInsFiaSecFormulario, "SecFormularioFin", SecFormularioFin) + "," +
                    Motor.CrearParam(dcInsFiaSecFormulario, "EsUsada", EsUsada) + "," +
                    Motor.CrearParam(dcInsFiaSecFormulario, "Secuencia", Secuencia) +
                    ")";

                // Runs the insert at once on cnBD; nothing here checks whether a row with the same
                // keys already exists.
                Motor.EjecutarNoQuery(dcInsFiaSecFormulario);
            }
        }

        /// <summary>
        /// Binds the vinculación and date range on the field command dcSelNovRet and returns its
        /// single value as text, with a single space as the fallback passed to LeerEscalar.
        /// </summary>
        public string ParametroNovRet(decimal iNumVinculacionl, DateTime dFechaInil, DateTime dFechaFinl)
        {
            Motor.ValorParam(this.dcSelNovRet, "NumVinculacion", iNumVinculacionl);
            Motor.ValorParam(this.dcSelNovRet, "FechaIni", dFechaInil);
            Motor.ValorParam(this.dcSelNovRet, "FechaFin", dFechaFinl);

            string sRetorno = Motor.LeerEscalar(this.dcSelNovRet, " ").ToString();
            return sRetorno;
        }

        /// <summary>
        /// Keyed by employee code rather than vinculación. Only CodEmpleado and FechaIni are set on
        /// dcSelNovRetPension before the scalar is read as text, again with a single space as the
        /// fallback.
        /// </summary>
        public string ParametroNovRetPension(decimal dCodEmpleado, DateTime dFechaInil, DateTime dFechaFinl)
        {
            Motor.ValorParam(this.dcSelNovRetPension, "CodEmpleado", dCodEmpleado);
            Motor.ValorParam(this.dcSelNovRetPension, "FechaIni", dFechaInil);

            string sRetorno = Motor.LeerEscalar(this.dcSelNovRetPension, " ").ToString();
            return sRetorno;
        }

        /// <summary>
        /// Returns RetiroFechaLiq for a vinculación whose retirement is confirmed
        /// (RetiroConfirmado='S') and whose liquidation date falls inside the range. 1900-01-01 is
        /// passed to LeerEscalar as the fallback value.
        /// </summary>
        public DateTime DevolverFechaLiq(decimal iNumVinculacionl, DateTime dFechaInil, DateTime dFechaFinl)
        {
            DateTime FechaNull = new DateTime(1900, 1, 1);
            IDbCommand dcFechaLiq;
            DateTime dRetiro;
            using (dcFechaLiq = Motor.CrearCommand(this.cnBD))
            {
                // The two range parameters are declared as DbType.Date, and BETWEEN includes both
                // end dates.
                dcFechaLiq.CommandText = " Select RetiroFechaLiq Retiro From Vinculacion_TPP" +
               " Where NumVinculacion =" + Motor.CrearParam(dcFechaLiq, "NumVinculacion") +
               " and RetiroFechaLiq between " + Motor.CrearParam(dcFechaLiq, "FechaIni", DbType.Date, 0) +
               " and " + Motor.CrearParam(dcFechaLiq, "FechaFin", DbType.Date, 0) +
               " and RetiroConfirmado='S' ";

                Motor.ValorParam(dcFechaLiq, "NumVinculacion", iNumVinculacionl);
                Motor.ValorParam(dcFechaLiq, "FechaIni", dFechaInil);
                Motor.ValorParam(dcFechaLiq, "FechaFin", dFechaFinl);
                // The scalar goes through text and DateTime.Parse, so it is read using the current
                // culture's date format.
                dRetiro = DateTime.Parse(Motor.LeerEscalar(dcFechaLiq, FechaNull).ToString());
            }
            // ToShortDateString keeps only the date, so the time of day is dropped before
            // Fecha.ParseFecha turns the text back into a DateTime.
            return Fecha.ParseFecha(dRetiro.ToShortDateString());
        }

        /// <summary>
        /// Finds the percentage stored on the liquidation concept whose code comes from
        /// configuration entry 6228, key "PORSA", and returns it as a fraction. A stored VALOR of
        /// 12 comes back as 0.12.
        /// </summary>
        public decimal DevolverTarifaEpsPensionados(decimal iNumVinculacionl, DateTime dFechaInil, DateTime dFechaFinl)
        {
            // 0 is the fallback passed to LeerEscalar, so the method returns 0 when the query
            // gives nothing back.
            decimal dTarifa = 0;
            string sCodNominalPorSalPension = Motor.LeerConfiguracion(6228, "PORSA").ToString();

            IDbCommand command;
            decimal dRetorno;
            using (command = Motor.CrearCommand(this.cnBD))
            {
                // Motor.Sql.Top(1) and Motor.Sql.rownum(1) together limit the result to one row on
                // each engine. Only procedencia 1 rows count, and only for bases whose FechaIni
                // falls inside the range.
                command.CommandText = " SELECT " + Motor.Sql.Top(1) + " (L.VALOR/100) FROM LIQUIDACIONBASE_TCL LB" +
               " INNER JOIN LIQUIDACION_TCL L ON LB.NUMVINCULACION = L.NUMVINCULACION" +
               " AND LB.CODNOMINA = L.CODNOMINA" +
               " WHERE " + Motor.Sql.rownum(1) + (Motor.Certificado.TipoBD.Equals(EVROLIN.HG.BD.EnumTipoBD.SqlServer) ? " " : " AND") +
               " LB.NUMVINCULACION =" + Motor.CrearParam(command, "NumVinculacion") +
               " AND LB.FECHAINI BETWEEN " + Motor.CrearParam(command, "FechaIni", DbType.Date, 0) +
               " AND " + Motor.CrearParam(command, "FechaFin", DbType.Date, 0) +
               " AND L.CODPROCEDENCIA = 1" +
               " AND L.CODCONCEPTO = " + Motor.CrearParam(command, "ConceptoPorSal") +
               " GROUP BY L.VALOR";

                Motor.ValorParam(command, "NumVinculacion", iNumVinculacionl);
                Motor.ValorParam(command, "FechaIni", dFechaInil);
                Motor.ValorParam(command, "FechaFin", dFechaFinl);
                Motor.ValorParam(command, "ConceptoPorSal", sCodNominalPorSalPension);

                // The result is parsed through its text form, so the decimal separator follows the
                // current culture.
                dRetorno = decimal.Parse(Motor.LeerEscalar(command, dTarifa).ToString());
            }
            return dRetorno;
        }
        /// <summary> Obtiene la fecha de retiro </summary>
        public DateTime ObtenerFechaRetiro(decimal NumVinculacion)
        {
            // Unlike DevolverFechaLiq, this reads RetiroFecha with no date range and keeps any
            // time part the value carries. It needs only a confirmed retirement.
            IDbCommand dcUltNovRET;
            DateTime FechaNula = new DateTime(1900, 1, 1);
            dcUltNovRET = Motor.CrearCommand(this.cnBD);
            dcUltNovRET.CommandText =
                   "Select RetiroFecha From Vinculacion_TPP Where NumVinculacion=" + Motor.CrearParam(dcUltNovRET, "NumVinculacion") + " and RetiroConfirmado='S'";
            Motor.ValorParam(dcUltNovRET, "NumVinculacion", NumVinculacion);
            // When no confirmed retirement is found, 1900-01-01, the fallback passed to
            // LeerEscalar, is what gets parsed and returned.
            DateTime dRetiroF = DateTime.Parse(Motor.LeerEscalar(dcUltNovRET, FechaNula).ToString());
            dcUltNovRET.Dispose(); dcUltNovRET = null;
            return dRetiroF;
        }

        /// <summary>
        /// Works the same way as ParametroNovRet but runs dcSelNovRetN; the result is text, with a
        /// single space as the fallback.
        /// </summary>
        public string ParametroNovRetN(decimal iNumVinculacionl, DateTime dFechaInil, DateTime dFechaFinl)
        {
            Motor.ValorParam(this.dcSelNovRetN, "NumVinculacion", iNumVinculacionl);
            Motor.ValorParam(this.dcSelNovRetN, "FechaIni", dFechaInil);
            Motor.ValorParam(this.dcSelNovRetN, "FechaFin", dFechaFinl);

            string sRetorno = Motor.LeerEscalar(this.dcSelNovRetN, " ").ToString();
            return sRetorno;
        }

        /// <summary>
        /// Reads one date for a vinculación and detail line at a given date. 1900-01-01 is the
        /// fallback passed to LeerEscalar, and Fecha.ParseFecha parses the text it returns.
        /// </summary>
        public DateTime ParametroFechaAux(decimal iNumVinculacion, decimal iVinculacionDet, DateTime dFecha)
        {
            DateTime FechaNula = new DateTime(1900, 01, 01);
            Motor.ValorParam(this.dcSelFechaAux, "NumVinculacion", iNumVinculacion);
            Motor.ValorParam(this.dcSelFechaAux, "VinculacionDet", iVinculacionDet);
            Motor.ValorParam(this.dcSelFechaAux, "Fecha", dFecha);

            return Fecha.ParseFecha(Motor.LeerEscalar(this.dcSelFechaAux, FechaNula).ToString());
        }

        /// <summary>
        /// Returns "X" when the risk group (CodGrupoRiesgo) in force during the given range differs
        /// from the one in force one month earlier, and " " otherwise. Despite their names, the
        /// Menos1Mes strings hold the range as given and the Menos2Mes strings hold the range
        /// shifted back one month, so a March range is compared with February.
        /// </summary>
        public string ParametroNovVct(decimal iNumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            string FechaIniMenos1Mes = FechaIni.ToShortDateString();
            string FechaFinMenos1Mes = FechaFin.ToShortDateString();
            string FechaIniMenos2Mes = FechaIni.AddMonths(-1).ToShortDateString();
            string FechaFinMenos2Mes = FechaFin.AddMonths(-1).ToShortDateString();
            string consulta;
            string consulta2;
            string consulta3;

            // The vinculación number is written into the SQL as literal text, not bound as a
            // parameter.
            consulta = "Select Count(*) from VinculacionDet_TPP Where numvinculacion=" + iNumVinculacion.ToString();

            // With at most one detail row there is nothing to compare, so the method returns " "
            // at once.
            if (decimal.Parse(Motor.LeerEscalar(consulta).ToString()) <= 1) return " ";

            // Picks the risk group of the detail row whose FechaIni is the latest among the rows
            // that overlap the earlier month, either ending on or after its start or having no
            // end.
            consulta = " Select CodGrupoRiesgo from VinculacionDet_TPP V where v.FechaIni=( Select Max(Act.FechaIni) from VinculacionDet_TPP Act" +
            " Where Act.fechaini <=" + Motor.Sql.Fecha(FechaFinMenos2Mes) + " and (FechaFin>=" + Motor.Sql.Fecha(FechaIniMenos2Mes) + " or FechaFin is null)" +
            " and Act.numvinculacion = V.numvinculacion) and V.numvinculacion=" + iNumVinculacion.ToString();
            // consulta2 keeps the earlier month's group, or "0" when the query returns no value.
            consulta2 = Motor.LeerEscalar(consulta, "0").ToString();

            // The same query runs again with 0 as the fallback. A result of "0" means the earlier
            // month has no group, so the method reports no change.
            if (Motor.LeerEscalar(consulta, 0).ToString() == "0") return " ";

            consulta = " Select CodGrupoRiesgo from VinculacionDet_TPP V where v.FechaIni=( Select Max(Act.FechaIni) from VinculacionDet_TPP Act" +
            " Where Act.fechaini <=" + Motor.Sql.Fecha(FechaFinMenos1Mes) + " and (FechaFin>=" + Motor.Sql.Fecha(FechaIniMenos1Mes) + " or FechaFin is null)" +
            " and Act.numvinculacion = V.numvinculacion) and V.numvinculacion=" + iNumVinculacion.ToString();
            // consulta3 holds the group in force for the range as given, found with the same
            // latest-FechaIni rule.
            consulta3 = Motor.LeerEscalar(consulta, "0").ToString();

            // Matching text, for example "3" and "3", means the risk group did not change.
            if (consulta2 == consulta3) return " ";


            // "X" marks a risk-group change between the two months.
            return "X";
        }

        /// <summary>
        /// The scalar is returned as an untyped object with DBNull.Value as the fallback, so
        /// callers must handle both DBNull and whatever type the database gives back.
        /// </summary>
        public object ParametroCodCiudad(decimal iNumVinculacion, DateTime dFechaIni, DateTime dFechaFin)
        {
            Motor.ValorParam(this.dcSelParCiudad, "NumVinculacion", iNumVinculacion);
            Motor.ValorParam(this.dcSelParCiudad, "FechaIni", dFechaIni);
            Motor.ValorParam(this.dcSelParCiudad, "FechaFin", dFechaFin);

            return (Motor.LeerEscalar(this.dcSelParCiudad, DBNull.Value));
        }

        /// <summary>
        /// Returns nothing. It loads the rows found by dcSelVinc for the vinculación, detail line,
        /// employee and start date into dsFia.EsquemaEmp, and callers read that table.
        /// </summary>
        public void CuentaRegistrosPlanta(decimal iNumVinculacion, decimal iVinculacionDet, decimal iCodEmpleado, DateTime dFechaIni)
        {
            Motor.ValorParam(this.dcSelVinc, "NumVinculacion", iNumVinculacion);
            Motor.ValorParam(this.dcSelVinc, "VinculacionDet", iVinculacionDet);
            Motor.ValorParam(this.dcSelVinc, "CodEmpleado", iCodEmpleado);
            Motor.ValorParam(this.dcSelVinc, "FechaIni", dFechaIni);

            Motor.CargarDatos(this.dsFia.EsquemaEmp, this.dcSelVinc);
        }

        /// <summary>
        /// Returns the scalar from dcSelCuentaArp as text, with 0 as the fallback, so callers get
        /// "0" when no value comes back.
        /// </summary>
        public string CuentaRegistrosArpEmpresa(DateTime FechaIni, DateTime FechaFin)
        {
            Motor.ValorParam(this.dcSelCuentaArp, "FechaIni", FechaIni);
            Motor.ValorParam(this.dcSelCuentaArp, "FechaFin", FechaFin);

            return (Motor.LeerEscalar(this.dcSelCuentaArp, 0).ToString());
        }

        /// <summary> Atualiza el estado de los registros que se iban a Actualizar </summary>
        /// <param name="Periodo">periodo</param>
        /// <param name="BaseValor">Caso n registro*5 o n registro*10</param>
        /// <param name="BaseRango">Caso el 5 o el 10</param>
        /// <param name="sEstados"> estado</param>
        public void ActulizarRegistrosEstado(string Periodo, int BaseValor, int BaseRango, string sEstados)
        {
            // The window of rows is BaseValor+1 through BaseValor+BaseRango. BaseValor 10 with
            // BaseRango 5 covers rows 11 to 15. Unlike RegistrosXEstado, Estados is bound here as
            // one parameter value and not spliced into the SQL text.
            Motor.ValorParam(this.dcUpFiaEstado, "Periodo", Periodo);
            Motor.ValorParam(this.dcUpFiaEstado, "LimInferior", BaseValor + 1);
            Motor.ValorParam(this.dcUpFiaEstado, "LimSuperior", BaseValor + BaseRango);
            Motor.ValorParam(this.dcUpFiaEstado, "Estados", sEstados);
            Motor.EjecutarNoQuery(this.dcUpFiaEstado);
        }

        /// <summary> Atualiza el estado de Fia y FiaDet </summary>
        public void ActualizarFiaEstado(string Periodo, int SecFormulario, string Estado)
        {
            // The header update runs before the detail update, as two separate statements. If the
            // second one fails, the header keeps its new state unless the caller wraps both in a
            // transaction.
            Motor.ValorParam(this.dcUpdEstadoFia, "Periodo", Periodo);
            Motor.ValorParam(this.dcUpdEstadoFia, "SecFormulario", SecFormulario);
            Motor.ValorParam(this.dcUpdEstadoFia, "Estado", Estado);
            Motor.EjecutarNoQuery(this.dcUpdEstadoFia);

            Motor.ValorParam(this.dcUpdEstadoFiaDet, "Periodo", Periodo);
            Motor.ValorParam(this.dcUpdEstadoFiaDet, "SecFormulario", SecFormulario);
            Motor.ValorParam(this.dcUpdEstadoFiaDet, "Estado", Estado);
            Motor.EjecutarNoQuery(this.dcUpdEstadoFiaDet);
        }

        /// <summary> Atualiza el estado de FiaSecFormulario </summary>
        /// <param name="Periodo">periodo</param>
        /// <param name="PeriodoProceso">Periodo que hace referencia a la novedad</param>
        /// <param name="CodPlanillaTipo">Codigo del tipo PlaniilaTipo</param>
        /// <param name="CodTipo">Codigo del tipo de la planilla</param>
        /// <param name="Secuencia">secuencia del formulario</param>
        /// <param name="Estado"> estado</param>
        public void ActualizarFiaSFEstado(string Periodo, string PeriodoProceso, int CodPlanillaTipo, int CodTipo, decimal Secuencia, string Estado)
        {
            // All six values go into dcUpdEstadoFiaSF before it runs, so the row is selected by
            // period, process period, form type, type and sequence.
            Motor.ValorParam(this.dcUpdEstadoFiaSF, "Periodo", Periodo);
            Motor.ValorParam(this.dcUpdEstadoFiaSF, "PeriodoProceso", PeriodoProceso);
            Motor.ValorParam(this.dcUpdEstadoFiaSF, "CodPlanillaTipo", CodPlanillaTipo);
            Motor.ValorParam(this.dcUpdEstadoFiaSF, "CodTipo", CodTipo);
            Motor.ValorParam(this.dcUpdEstadoFiaSF, "Secuencia", Secuencia);
            Motor.ValorParam(this.dcUpdEstadoFiaSF, "Estado", Estado);
            Motor.EjecutarNoQuery(this.dcUpdEstadoFiaSF);
        }

        public void ActulizarTotalesEnbezado(object oUltCodArp, long lSecDetalle, object vTotalVtn, string sPeriodo, int iSecFormulario)
        {
            // Writes the last ARP code, the detail sequence and the total into the header row
            // chosen by period and SecFormulario. The two object parameters are bound exactly as
            // passed in.
            Motor.ValorParam(this.dcUpdFia, "UltCodArp", oUltCodArp);
            Motor.ValorParam(this.dcUpdFia, "SecDetalle", lSecDetalle);
            Motor.ValorParam(this.dcUpdFia, "TotalVtn", vTotalVtn);
            Motor.ValorParam(this.dcUpdFia, "Periodo", sPeriodo);
            Motor.ValorParam(this.dcUpdFia, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(this.dcUpdFia);
        }

        public void cargarDatosTarifasArp()
        {
            // Takes no parameters; it fills dsFia.GrupoRiesgo_TPP from dcSelTarArp.
            Motor.CargarDatos(this.dsFia.GrupoRiesgo_TPP, this.dcSelTarArp);
        }

        public void NivelContraColeccion(string sColeccionNct)
        {
            // The collection name is bound as a single value, and the result goes to
            // dsFia.Coleccion_th.
            Motor.ValorParam(this.dcSelNivelContra, "ColeccionNct", sColeccionNct);
            Motor.CargarDatos(this.dsFia.Coleccion_th, this.dcSelNivelContra);
        }

        /// <summary> Cargar afiliacion Modo </summary>
        public void CargarAfiliacionModo()
        {
            // Takes no parameters; it fills dsFia.FiaAfiliacionModo_TCL from dcSelAfiModo.
            Motor.CargarDatos(this.dsFia.FiaAfiliacionModo_TCL, this.dcSelAfiModo);
        }

        /// <summary> Eliminar formularios Periodo </summary>
        /// <param name="sPeriodo">periodo</param>
        /// <param name="iSecFormulario">0 si es regular, otro si es complementaria</param>
        public void EliminarFormulariosPeriodo(string sPeriodo, int iSecFormulario)
        {
            // Clears every table that holds data for one form, keyed by period and SecFormulario,
            // running one statement per table: detail, each entity table, totals and
            // beneficiaries. Each statement runs as soon as its values are set, so a failure
            // partway leaves the earlier tables already cleared.
            Motor.ValorParam(this.dcDelFiaDet, "Periodo", sPeriodo);
            Motor.ValorParam(this.dcDelFiaDet, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(this.dcDelFiaDet);

            Motor.ValorParam(this.dcDelFiaAfp, "Periodo", sPeriodo);
            Motor.ValorParam(this.dcDelFiaAfp, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(this.dcDelFiaAfp);

            Motor.ValorParam(this.dcDelFiaEps, "Periodo", sPeriodo);
            Motor.ValorParam(this.dcDelFiaEps, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(this.dcDelFiaEps);

            Motor.ValorParam(this.dcDelFiaArp, "Periodo", sPeriodo);
            Motor.ValorParam(this.dcDelFiaArp, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(this.dcDelFiaArp);

            Motor.ValorParam(this.dcDelFiaCcf, "Periodo", sPeriodo);
            Motor.ValorParam(this.dcDelFiaCcf, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(this.dcDelFiaCcf);

            Motor.ValorParam(this.dcDelFiaEsap, "Periodo", sPeriodo);
            Motor.ValorParam(this.dcDelFiaEsap, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(this.dcDelFiaEsap);

            Motor.ValorParam(this.dcDelFiaIcbf, "Periodo", sPeriodo);
            Motor.ValorParam(this.dcDelFiaIcbf, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(this.dcDelFiaIcbf);

            Motor.ValorParam(this.dcDelFiaMen, "Periodo", sPeriodo);
            Motor.ValorParam(this.dcDelFiaMen, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(this.dcDelFiaMen);

            Motor.ValorParam(this.dcDelFiaSena, "Periodo", sPeriodo);
            Motor.ValorParam(this.dcDelFiaSena, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(this.dcDelFiaSena);

            Motor.ValorParam(this.dcDelFiaTotal, "Periodo", sPeriodo);
            Motor.ValorParam(this.dcDelFiaTotal, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(this.dcDelFiaTotal);

            Motor.ValorParam(this.dcDelFiaBeneficiarioUPC, "Periodo", sPeriodo);
            Motor.ValorParam(this.dcDelFiaBeneficiarioUPC, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(this.dcDelFiaBeneficiarioUPC);

            // The header delete runs last, after every dependent table for the same period and
            // form sequence has been cleared.
            Motor.ValorParam(this.dcDelFia, "Periodo", sPeriodo);
            Motor.ValorParam(this.dcDelFia, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(this.dcDelFia);
        }


        /// <summary> Verifica si la planilla está en alguno de los estados </summary>
        public bool EsPlanillaEstado(string Periodo, int SecFormulario, string Estados)
        {
            // Holds the count of matching header rows; 0 is the fallback passed to LeerEscalar.
            decimal Registros;

            using (IDbCommand dcEsParEsta = Motor.CrearCommand(this.cnBD))
            {
                // Estados is spliced into the IN list as text, so its values must come already
                // quoted as SQL literals.
                dcEsParEsta.CommandText = "SELECT COUNT(*) FROM Fia_TCL WHERE Periodo = " + Motor.CrearParam(dcEsParEsta, "Periodo", Periodo) +
                    " AND SecFormulario = " + Motor.CrearParam(dcEsParEsta, "SecFormulario", SecFormulario) + " AND Estado IN (" + Estados + ")";
                Registros = decimal.Parse(Motor.LeerEscalar(dcEsParEsta, 0).ToString());
            }

            // Any matching header makes the answer true, whichever of the listed states it is in.
            return Registros > 0;
        }
        /// <summary> Borra el encabezado </summary>
        public void BorrarencabezadoFia(string sPeriodo, int iSecFormulario)
        {
            // Uses dcDelFiaEnca, not the dcDelFia command that EliminarFormulariosPeriodo runs
            // last, and deletes only the header without touching the detail tables.
            Motor.ValorParam(dcDelFiaEnca, "Periodo", sPeriodo);
            Motor.ValorParam(dcDelFiaEnca, "SecFormulario", iSecFormulario);
            Motor.EjecutarNoQuery(dcDelFiaEnca);
        }

        /// <summary>
        /// Carga la tabla para hacer el mapeo de la afiliacion por modo
        /// </summary>
        /// <param name="iModo">Es el modo</param>
        public void Modo(int iModo)
        {
            // Fills dsFia.ModoTipo with one row per source code of the chosen mode: 1 companies, 2
            // schemas, 3 branches, 4 active cost centres, 5 the fixed sources SGP and RP. Modes 1
            // to 4 union the codes that have a row in FiaModoMapeoSucursal_TCl, with their
            // CodigoSalida, and the codes that have none, which get 'ND'. For a value outside 1 to
            // 5 no case matches, and the command reaches CargarDatos with no text set.
            IDbCommand dcSelModo = Motor.CrearCommand(this.cnBD);
            switch (iModo)
            {
                // Motor.Sql.ConvChar turns the numeric code column into text so it can be compared
                // with FMS.CodigoEntrante. Mode 1 has no description column and returns null in
                // its place.
                case 1: dcSelModo.CommandText = "Select  FM.CodModo,FM.Modo,FM.FormaPresentacion, FMS.CodigoEntrante Codigo,null Descripcion,FMS.CodigoSalida" +
                    " From FiaModo_TCL FM,FiaModoMapeoSucursal_TCl FMS,Empresa_TPP " +
                    " Where " +
                    " FM.CodModo=1 and  FM.CodModo=FMS.CodModo and FMS.CodigoEntrante=" + Motor.Sql.ConvChar("CodEmpresa") + " union " +
                    " Select  FM.CodModo,FM.Modo,FM.FormaPresentacion," + Motor.Sql.ConvChar("CodEmpresa") + " Codigo,null Descripcion,'ND' CodigoSalida " +
                    " From FiaModo_TCL FM,Empresa_TPP " +
                    " Where " +
                    " FM.CodModo=1 and  not exists( select * from FiaModoMapeoSucursal_TCl FMS Where " +
                        " FM.CodModo=FMS.CodModo and FMS.CodigoEntrante=" + Motor.Sql.ConvChar("CodEmpresa") + ")"; break;
                // The schema name from Esquema_TCL becomes the Descripcion column.
                case 2: dcSelModo.CommandText = "Select FM.CodModo,FM.Modo,FM.FormaPresentacion, FMS.CodigoEntrante Codigo,Esquema Descripcion,FMS.CodigoSalida " +
                    " From FiaModo_TCL FM ,FiaModoMapeoSucursal_TCl FMS,Esquema_TCL " +
                    " Where " +
                    " FM.CodModo=2 and  FM.CodModo=FMS.CodModo and FMS.CodigoEntrante=" + Motor.Sql.ConvChar("CodEsquema") +
                    " union " +
                    "  Select FM.CodModo,FM.Modo,FM.FormaPresentacion," + Motor.Sql.ConvChar("CodEsquema") + " Codigo,Esquema Descripcion,'ND' CodigoSalida" +
                    " From FiaModo_TCL FM ,Esquema_TCL " +
                    " Where " +
                    " FM.CodModo=2 and Not exists(Select * from FiaModoMapeoSucursal_TCl FMS Where " +
                        " FM.CodModo=FMS.CodModo and FMS.CodigoEntrante=" + Motor.Sql.ConvChar("CodEsquema") + ")"; break;
                // The branch name from Sucursal_TPP becomes the Descripcion column.
                case 3: dcSelModo.CommandText = " Select FM.CodModo CodModo,FM.Modo Modo,FM.FormaPresentacion FormaPresentacion, FMS.CodigoEntrante Codigo,Sucursal Descripcion,FMS.CodigoSalida " +
                    " From FiaModo_TCL FM ,FiaModoMapeoSucursal_TCl FMS,Sucursal_TPP " +
                    " Where " +
                    " FM.CodModo=3 and  FM.CodModo=FMS.CodModo and FMS.CodigoEntrante=" + Motor.Sql.ConvChar("CodSucursal") +
                    " union " +
                    " Select FM.CodModo CodModo,FM.Modo Modo,FM.FormaPresentacion FormaPresentacion," + Motor.Sql.ConvChar("CodSucursal") + " Codigo,Sucursal Descripcion,'ND' CodigoSalida " +
                    " From FiaModo_TCL FM ,Sucursal_TPP " +
                    " Where " +
                    " FM.CodModo=3 and not exists(select * from FiaModoMapeoSucursal_TCl FMS Where " +
                        " FM.CodModo=FMS.CodModo and FMS.CodigoEntrante=" + Motor.Sql.ConvChar("CodSucursal") + ")"; break;
                // Only cost centres with Activo='S' are listed. CodCentroCosto is compared with
                // CodigoEntrante directly, without ConvChar.
                case 4: dcSelModo.CommandText = " Select FM.CodModo CodModo,FM.Modo Modo,FM.FormaPresentacion FormaPresentacion,FMS.CodigoEntrante Codigo ,CentroCosto Descripcion,FMS.CodigoSalida " +
                    " From FiaModo_TCL FM,FiaModoMapeoSucursal_TCl FMS,CentroCosto_TPP " +
                    " where Activo='S'  " +
                    " and  FM.CodModo=4 and FM.CodModo=FMS.CodModo and FMS.CodigoEntrante=CodCentroCosto" +
                    " union" +
                    " Select FM.CodModo CodModo,FM.Modo Modo,FM.FormaPresentacion FormaPresentacion,CodCentroCosto Codigo ,CentroCosto Descripcion ,'ND' CodigoSalida" +
                    " From FiaModo_TCL FM,CentroCosto_TPP " +
                    " where Activo='S'  " +
                    " and  FM.CodModo=4 and not exists(select * from FiaModoMapeoSucursal_TCl FMS Where " +
                        " FM.CodModo=FMS.CodModo and FMS.CodigoEntrante=CodCentroCosto)"; break;
                // The two sources come from an inline table built with SELECT ... FROM DUAL, and
                // an inner join keeps only those with a mapping row. There is no 'ND' branch, so a
                // source without a mapping does not appear.
                case 5: dcSelModo.CommandText = "SELECT FM.CODMODO CODMODO, FM.MODO MODO, FM.FORMAPRESENTACION FORMAPRESENTACION, FMS.CODIGOENTRANTE CODIGO, FR.FUENTERECURSOS DESCRIPCION, FMS.CODIGOSALIDA " +
                "FROM FIAMODO_TCL FM INNER JOIN FIAMODOMAPEOSUCURSAL_TCL FMS ON FM.CODMODO = FMS.CODMODO " +
                "INNER JOIN ( " +
                "SELECT 'SGP' CODFUENTERECURSOS, 'SGP' FUENTERECURSOS FROM DUAL " +
                "UNION " +
                "SELECT 'RP' CODFUENTERECURSOS, 'RP' FUENTERECURSOS FROM DUAL " +
                ") FR ON FMS.CODIGOENTRANTE = FR.CODFUENTERECURSOS " +
                "WHERE FM.CODMODO = 5"; break;
            }
            // The local command is used once to fill the table and released right after.
            Motor.CargarDatos(this.dsFia.ModoTipo, dcSelModo);
            dcSelModo.Dispose(); dcSelModo = null;
        }
    }
}
