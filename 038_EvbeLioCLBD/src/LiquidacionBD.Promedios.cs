/*
 * Reads payroll data for one employee link, held in the instance fields dCodEmpleado,
 * dNumVinculacion, dCodEsquema and dtFechaIngreso, and turns it into the numbers that liquidation
 * formulas need. These are month counts, day-weighted averages of basic salary and periodic
 * novelties, fund, range, group and variable lookups, historic payroll sums, health-plan cost sums
 * and the result of caller-supplied SQL. Every method creates a command on cnBD through Motor, and
 * all but FuncionEjecutar bind values with CrearParam and ValorParam. A method then reads a single
 * value with LeerEscalar, or opens cnBD, walks an IDataReader and closes cnBD in a finally block.
 * Some methods feed others: VincFechaIniAnteriorAFecha gives BasicoPromedio its start date,
 * NovPerFechaIniAnteriorAFecha does the same for NovPerPromedio, and Fondo falls back to
 * FondoEmpresa. Date-bounded lookups treat a null FechaFin as a record that is still open.
 */
#region Imports

using System;
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;

#endregion

namespace EvbeLio.CL.BD
{
    public partial class LiquidacionBD : BaseBD
    {

        /// <summary>
        /// Counts the months in the window from MesesAtras months before FechaCorte up to
        /// FechaCorte, minus the months whose summed DNLAB rows for this employee link are
        /// positive. Each liquidation row goes into a bucket by its month distance to FechaCorte,
        /// and a nonzero ValorActual also counts toward bucket 0.
        /// </summary>
        public decimal MesesCompletos(int MesesAtras, DateTime FechaCorte, decimal ValorActual)
        {
            decimal mesesCompletos = default(decimal);
            //' De lo contrario es preciso calcular primero por cada mes el estado "mes completo"
            decimal[] Meses = new decimal[MesesAtras];
            int iDif;
            // iRow stays -1 only when ValorActual is zero and the reader returns no rows. In that
            // case the counting loop is skipped and the full month span is returned.
            int iRow = -1;
            IDataReader drd;
            // The hire date is passed to Fecha.MesesAtras, and the next check compares the result
            // against it. That only moves the start when the computed start is exactly the hire
            // date.
            DateTime dtFechaIni = EVROLIN.HG.Comun.Fecha.MesesAtras(FechaCorte, MesesAtras, dtFechaIngreso);
            // A start that equals the hire date and falls after day 1 is moved to the day after
            // Fecha.UltimoDiaMes of that date. Counting then begins at the next month.
            if (dtFechaIni == dtFechaIngreso)
                if (dtFechaIni.Day > 1)
                    dtFechaIni = EVROLIN.HG.Comun.Fecha.UltimoDiaMes(dtFechaIni).AddDays(1);

            //' Si la fecha de corte de la liquidacion es inferior a la fecha de fin de mes para los dias de laborados, entonces termina en un mes anterior a ella
            if (FechaCorte.Day < EVROLIN.HG.Comun.Fecha.UltimoDia(FechaCorte))
                FechaCorte = EVROLIN.HG.Comun.Fecha.UltimoDiaMesAnt(FechaCorte);

            // The start and cut-off dates can cross after both adjustments, for example when the
            // hire date lies in the cut-off month. The method returns zero before any query runs.
            if (dtFechaIni > FechaCorte) return decimal.Zero;//por flexibilizar unos días,


            dcMesesCompletos = Motor.CrearCommand(cnBD);
            try
            {
                // BETWEEN includes both ends, so rows dated exactly on dtFechaIni or on the
                // adjusted FechaCorte are counted.
                dcMesesCompletos.CommandText = "Select Fecha,Valor from " + _tablaLiquidacion + "  where " +
                    "CodEmpleado=" + Motor.CrearParam(dcMesesCompletos, "CodEmpleado") +
                    " and NumVinculacion=" + Motor.CrearParam(dcMesesCompletos, "NumVinculacion") +
                    " and CodConcepto  =  'DNLAB' AND Fecha BETWEEN "
                    + Motor.CrearParam(dcMesesCompletos, "FechaIni", DbType.Date) +
                    " and " + Motor.CrearParam(dcMesesCompletos, "FechaFin", DbType.Date);
                Motor.ValorParam(dcMesesCompletos, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcMesesCompletos, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcMesesCompletos, "FechaIni", dtFechaIni);
                Motor.ValorParam(dcMesesCompletos, "FechaFin", FechaCorte);
            }
            finally
            {
                if ((dcMesesCompletos != null))
                    dcMesesCompletos.Dispose();
            }
            // ValorActual is credited before any stored rows are read, so it adds to whatever the
            // DNLAB rows of that same month contribute. Setting iRow makes the counting loop run
            // even when the query returns nothing.
            if (ValorActual != decimal.Zero)
            {
                iRow = 0;
                Meses[iRow] += ValorActual;
            }
            cnBD.Open();
            try
            {
                drd = Motor.CrearDataReader(dcMesesCompletos);
                while (drd.Read())
                {
                    // The bucket index is the month difference that DateDiff gives from the row
                    // date to FechaCorte, and several rows in one month add into the same bucket.
                    // For example, with MesesAtras 3, a row two months back goes to Meses[2]. A
                    // difference outside 0..MesesAtras-1 raises IndexOutOfRangeException.
                    iRow = EVROLIN.HG.Comun.Fecha.DateDiff("M", (DateTime)drd["Fecha"], FechaCorte);

                    Meses[iRow] += (decimal)drd["Valor"];
                }
                drd.Close();
                drd.Dispose();
            }
            finally
            {
                cnBD.Close();
            }
            mesesCompletos = default(decimal);
            if (iRow != -1)
            {
                // Only buckets with a strictly positive total count. A month whose rows sum to
                // zero or less stays uncounted.
                for (iDif = 0; iDif <= MesesAtras - 1; iDif++)
                {
                    if ((Meses[iDif] > decimal.Zero))
                        mesesCompletos = (mesesCompletos + 1);
                }
            }

            Meses = null;
            // Worked example: DateDiff gives 5 from the start to the cut-off, so the window holds
            // 6 months. If buckets 0, 1, 3 and 4 are positive, mesesCompletos is 4 and the result
            // is 6 - 4 = 2.
            return (EVROLIN.HG.Comun.Fecha.DateDiff("M", dtFechaIni, FechaCorte) + 1) - mesesCompletos;
        }

        /// <summary>
        /// Looks up the CodTercero of the company-level fund of type TipoFondo that is in force on
        /// Fecha, for scheme dCodEsquema or for no scheme. It passes decimal.Zero as the default to
        /// LeerEscalar, and Fondo tests the result against that same value.
        /// </summary>
        public decimal FondoEmpresa(int TipoFondo, DateTime Fecha)
        {
            dcFondoEmpresa = Motor.CrearCommand(cnBD);
            try
            {
                // Sorted descending on the scheme code, with null read as 0, as VariableFecha
                // sorts the same expression.
                dcFondoEmpresa.CommandText = "Select CodTercero from FondoEmpresa_TPP where TipoFondo=" +
                    Motor.CrearParam(dcFondoEmpresa, "TipoFondo") +
                    " and FechaIni<=" + Motor.CrearParam(dcFondoEmpresa, "Fecha", DbType.Date) +
                    " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)" +
                    " and (CodEsquema=" + Motor.CrearParam(dcFondoEmpresa, "CodEsquema") +
                    " or CodEsquema is null) order by " + Motor.Sql.SiNulo("CodEsquema", "0") + " desc";
                Motor.ValorParam(dcFondoEmpresa, "TipoFondo", TipoFondo);
                Motor.ValorParam(dcFondoEmpresa, "Fecha", Fecha);
                Motor.ValorParam(dcFondoEmpresa, "CodEsquema", dCodEsquema);
                // If both rows are in force, a row whose CodEsquema equals a positive dCodEsquema
                // sorts ahead of a null-scheme row, which is read as 0. The scheme-specific fund
                // therefore wins when the scalar is taken from the first row.
                return (decimal)Motor.LeerEscalar(dcFondoEmpresa, decimal.Zero);
            }
            finally
            {
                if ((dcFondoEmpresa != null))
                    dcFondoEmpresa.Dispose();
            }
        }

        /// <summary>
        /// Returns the fund of type TipoFondo that the employee is affiliated to on Fecha. An
        /// affiliation counts when FechaEfectiva is on or before Fecha and FechaDesafiliacion is on
        /// or after it, or null.
        /// </summary>
        public decimal Fondo(int TipoFondo, DateTime Fecha)
        {
            decimal val;
            dcFondo = Motor.CrearCommand(cnBD);
            try
            {
                dcFondo.CommandText = "Select CodFondo from FondoXEmpleado_TPP where " +
                    "CodEmpleado=" + Motor.CrearParam(dcFondo, "CodEmpleado") +
                    " and CodFondoTipo=" + Motor.CrearParam(dcFondo, "TipoFondo") +
                    " and FechaEfectiva<=" + Motor.CrearParam(dcFondo, "Fecha", DbType.Date) +
                    " and (FechaDesafiliacion  >=" + Motor.NombreParam("Fecha") + " or FechaDesafiliacion is null)";
                Motor.ValorParam(dcFondo, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcFondo, "TipoFondo", TipoFondo);
                Motor.ValorParam(dcFondo, "Fecha", Fecha);
                val = (decimal)Motor.LeerEscalar(dcFondo, decimal.Zero);
            }
            finally
            {
                if ((dcFondo != null))
                    dcFondo.Dispose();
            }
            // A zero result, which is also the default given to LeerEscalar, sends the lookup to
            // the company-level fund for the same type and date.
            if (val == decimal.Zero)
                val = FondoEmpresa(TipoFondo, Fecha);

            return val;
        }

        /// <summary>
        /// Reads the Sexo column of Empleado_TPP for dCodEmpleado, passing an empty string as the
        /// LeerEscalar default, and casts the result to string.
        /// </summary>
        public string Sexo()
        {
            IDbCommand cmdSexo = dcSexo = Motor.CrearCommand(cnBD);
            try
            {
                dcSexo = Motor.CrearCommand(cnBD);
                dcSexo.CommandText = "Select Sexo from Empleado_TPP where CodEmpleado=" +
                    Motor.CrearParam(dcSexo, "CodEmpleado");
                Motor.ValorParam(dcSexo, "CodEmpleado", dCodEmpleado);
                return (string)Motor.LeerEscalar(dcSexo, "");
            }
            finally
            {
                if ((cmdSexo != null))
                    cmdSexo.Dispose();
            }
        }

        /// <summary>
        /// Returns the Valor of the Rango_TCL band for Clave that is in force on Fecha and contains
        /// Valor. Bands are half-open: LimInferior &lt;= Valor &lt; LimSuperior. With bands [0,100)
        /// and [100,200), a Valor of 100 falls in the second band and 99.99 in the first.
        /// </summary>
        public decimal Rango(string Clave, decimal Valor, DateTime Fecha)
        {
            object valor;
            dcRango = Motor.CrearCommand(cnBD);
            try
            {
                dcRango.CommandText = "Select Valor from Rango_TCL where Clave=" +
                    Motor.CrearParam(dcRango, "Clave") +
                    " and FechaIni<=" + Motor.CrearParam(dcRango, "Fecha", DbType.Date) +
                    " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)" +
                    " and LimInferior<=" + Motor.CrearParam(dcRango, "Valor") +
                    " and LimSuperior>" + Motor.NombreParam("Valor");
                Motor.ValorParam(dcRango, "Clave", Clave);
                Motor.ValorParam(dcRango, "Fecha", Fecha);
                Motor.ValorParam(dcRango, "Valor", Valor);
                valor = Motor.LeerEscalar(dcRango, DBNull.Value);
            }
            finally
            {
                if ((dcRango != null))
                    dcRango.Dispose();
            }
            // No band matched the key, date and amount. The exception message carries all three so
            // the missing Rango_TCL row can be found.
            if (valor == DBNull.Value)
                throw new ApplicationException(string.Format("Error en funcion Rango para Clave={0} Valor={1} Fecha={2}", Clave, Valor, Fecha));
            return (decimal)valor;
        }

        /// <summary>
        /// Consigue la fecha de inicio del periodo  
        /// </summary>
        /// <param name="FechaCorte">Fecha Final dl periodo</param>
        /// <param name="MesesAtras">Cantidad n meses a tratar</param>
        /// <returns>Devuelve la Fecha de inicio del periodo analizado.</returns>
        public DateTime VincFechaIniAnteriorAFecha(DateTime FechaCorte, int MesesAtras)
        {
            // The reference date is MesesAtras months before FechaCorte, computed with the hire
            // date passed in. The query then finds the detail record of this link that is in force
            // on that date.
            DateTime FechaIni = Fecha.MesesAtras(FechaCorte, MesesAtras, dtFechaIngreso);
            dcVincFechaIniAnteriorAFecha = Motor.CrearCommand(cnBD);
            try
            {
                // Records with TipoReg 4 are excluded, and a null FechaFin counts as a record
                // still open on the reference date.
                dcVincFechaIniAnteriorAFecha.CommandText = "Select FechaIni from VinculacionDet_TPP where " +
                    "CodEmpleado=" + Motor.CrearParam(dcVincFechaIniAnteriorAFecha, "CodEmpleado") +
                    " and TipoReg!=4" +
                    " and NumVinculacion=" + Motor.CrearParam(dcVincFechaIniAnteriorAFecha, "NumVinculacion") +
                    " and FechaIni  <= " + Motor.CrearParam(dcVincFechaIniAnteriorAFecha, "Fecha", DbType.Date) +
                    " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)";
                Motor.ValorParam(dcVincFechaIniAnteriorAFecha, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcVincFechaIniAnteriorAFecha, "NumVinculacion", dNumVinculacion);
                          Motor.ValorParam(dcVincFechaIniAnteriorAFecha, "Fecha", FechaIni);
                // The hire date is passed as the LeerEscalar default. It is the start date when no
                // detail record covers the reference date.
                return (DateTime)Motor.LeerEscalar(dcVincFechaIniAnteriorAFecha, dtFechaIngreso);
            }
            finally
            {
                if ((dcVincFechaIniAnteriorAFecha != null))
                    dcVincFechaIniAnteriorAFecha.Dispose();
            }
        }

        /// <summary>
        /// Day-weighted average of Basico over the detail records of this link that start between
        /// the window start and FechaCorte. For example, 1000 for 10 days and 1300 for 20 days
        /// gives Suma = 10000 + 26000 = 36000 and DifTotal = 30, so the result is 1200.
        /// </summary>
        public decimal BasicoPromedio(DateTime FechaCorte, int MesesAtras)
        {
            decimal valor;
            int DiffDia = 0, DifTotal = 0;
            decimal Suma = 0;
            IDataReader drd;
            // The start is the FechaIni of the record in force at the window start, not the raw
            // date MesesAtras months back. Because the query filters on FechaIni BETWEEN, this
            // lets that record itself be included.
            DateTime FechaIni = VincFechaIniAnteriorAFecha(FechaCorte, MesesAtras);
            DateTime vFechaFin, vFechaIni;


            dcBasicoPromedio = Motor.CrearCommand(cnBD);
            try
            {
                dcBasicoPromedio.CommandText = "Select FechaIni,FechaFin,Basico from VinculacionDet_TPP where " +
                    "CodEmpleado=" + Motor.CrearParam(dcBasicoPromedio, "CodEmpleado") +
                    " and TipoReg!=4 and NumVinculacion=" + Motor.CrearParam(dcBasicoPromedio, "NumVinculacion") +
                    " and FechaIni Between " + Motor.CrearParam(dcBasicoPromedio, "FechaIni", DbType.Date) +
                    " and " + Motor.CrearParam(dcBasicoPromedio, "FechaFin", DbType.Date);
                Motor.ValorParam(dcBasicoPromedio, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcBasicoPromedio, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcBasicoPromedio, "FechaIni", FechaIni);
                Motor.ValorParam(dcBasicoPromedio, "FechaFin", FechaCorte);
            }
            finally
            {
                if ((dcBasicoPromedio != null))
                    dcBasicoPromedio.Dispose();
            }

            cnBD.Open();
            try
            {
                drd = Motor.CrearDataReader(dcBasicoPromedio);
                while (drd.Read())
                {
                    // Each record's end is clipped to FechaCorte, and a null FechaFin is read as
                    // running up to FechaCorte.
                    vFechaFin = FechaCorte;
                    if (drd["FechaFin"] != DBNull.Value)
                        if ((DateTime)drd["FechaFin"] < vFechaFin)
                            vFechaFin = (DateTime)drd["FechaFin"];
                    vFechaIni = (DateTime)drd["FechaIni"];
                    if ((DateTime)drd["FechaIni"] < FechaIni)
                        vFechaIni = FechaIni;
                    // DiferenciaDias of the clipped dates is the weight. It adds to both the
                    // divisor and the weighted sum, so a record with zero days changes neither.
                    DiffDia = EVROLIN.HG.Comun.Fecha.DiferenciaDias(vFechaIni, vFechaFin);
                    DifTotal += DiffDia;
                    Suma += (decimal)drd["Basico"] * DiffDia;
                }
                drd.Close();
                drd.Dispose();
                // Zero total days means no qualifying record was found. The method throws instead
                // of dividing by zero.
                if (DifTotal == 0)
                    throw new ApplicationException("Funcionario no tiene registros de vinculacion: Funcion BasicoPromedio " );
                valor = Suma / DifTotal;
            }
            finally
            {
                cnBD.Close();
            }
            return valor;
        }

        /// <summary>
        /// Day-weighted average of Basico over the detail records of this link that overlap
        /// FechaIni..FechaFin, with the start raised to the hire date when it is earlier. Records
        /// with TipoReg 3 or 4 are left out.
        /// </summary>
        public decimal BasicoPromedioFecha(DateTime FechaIni, DateTime FechaFin)
        {
            DateTime vFechaFin, vFechaIni, vFechaInio;
            IDataReader drd;
            int DifTotal = 0, DiffDia;
            decimal Suma = 0, valor;

            // vFechaInio is the later of FechaIni and dtFechaIngreso. If that still falls after
            // FechaFin, the method throws before querying.
            if (FechaIni < dtFechaIngreso)
                vFechaInio = dtFechaIngreso;
            else
                vFechaInio = FechaIni;
            if (vFechaInio > FechaFin)
                throw new ApplicationException("La fecha inicial debe ser menor a la fecha final. Funcion BasicoPromedioFecha");
            dcBasicoPromedioFecha = Motor.CrearCommand(cnBD);
            try
            {
                // The OR'd conditions match records that start inside the window and end on or
                // after its start or are open, records that cover the window's end, and records
                // whose start or end falls within the window.
                dcBasicoPromedioFecha.CommandText = "SELECT FechaIni, FechaFin, Basico FROM VinculacionDet_TPP WHERE TipoReg NOT IN (3, 4) " +
                     "AND NumVinculacion = " + Motor.CrearParam(dcBasicoPromedioFecha, "NumVinculacion") +
                    " AND ( ( " +
                                    "       (fechaini >= " + Motor.CrearParam(dcBasicoPromedioFecha, "FechaIni", DbType.Date) +
                                          " AND fechaini <= " + Motor.CrearParam(dcBasicoPromedioFecha, "FechaFin", DbType.Date) +
                                          " )AND (fechafin >= " + Motor.NombreParam("FechaIni") + " OR fechafin IS NULL)" +
                        "        OR (fechaini <= " + Motor.NombreParam("FechaFin") + " AND (fechafin >= " + Motor.NombreParam("FechaFin") + " OR fechafin IS NULL))" +
                  "  )" +
                    "  OR (FECHAINI BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") +
                    " OR FECHAFIN BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + ") )";


                Motor.ValorParam(dcBasicoPromedioFecha, "NumVinculacion", dNumVinculacion);
                // The query is bounded by the clamped start vFechaInio, while the per-row clipping
                // below uses the FechaIni argument as given.
                Motor.ValorParam(dcBasicoPromedioFecha, "FechaIni", vFechaInio);
                Motor.ValorParam(dcBasicoPromedioFecha, "FechaFin", FechaFin);
            }
            finally
            {
                if ((dcBasicoPromedioFecha != null))
                    dcBasicoPromedioFecha.Dispose();
            }

            cnBD.Open();
            try
            {

                drd = Motor.CrearDataReader(dcBasicoPromedioFecha);
                while (drd.Read())
                {
                    // Net effect: the row start is the later of FechaIni and the record's
                    // FechaIni, or FechaIni itself when the column is null.
                    vFechaIni = FechaIni;
                    if (!drd.IsDBNull(0))
                    {
                        if (drd.GetDateTime(0) < FechaIni)
                            vFechaIni = FechaIni;
                        if (drd.GetDateTime(0) > vFechaIni)
                            vFechaIni = drd.GetDateTime(0);
                    }
                    // Net effect: the row end is the earlier of FechaFin and the record's
                    // FechaFin, or FechaFin itself when the column is null.
                    vFechaFin = FechaFin;
                    if (!drd.IsDBNull(1))
                    {
                        if (drd.GetDateTime(1) > FechaFin)
                            vFechaFin = FechaFin;
                        if (drd.GetDateTime(1) < vFechaFin)
                            vFechaFin = drd.GetDateTime(1);
                    }
                    DiffDia = EVROLIN.HG.Comun.Fecha.DiferenciaDias(vFechaIni, vFechaFin);
                    DifTotal += DiffDia;
                    // Columns are read by ordinal here, so the SELECT must keep the order
                    // FechaIni, FechaFin, Basico.
                    Suma += drd.GetDecimal(2) * DiffDia;
                }
                drd.Close();
                drd.Dispose();
                // Zero total days throws, as in BasicoPromedio.
                if (DifTotal == 0)
                    throw new ApplicationException("Funcionario no tiene registros de vinculacion. Funcion BasicoPromedioFecha");
                valor = Suma / DifTotal;
            }
            finally
            {
                cnBD.Close();
            }
            return valor;
        }

        /// <summary>
        /// Finds the FechaIni of the periodic novelty for CodConcepto on this link that is in force
        /// MesesAtras months before FechaCorte, with the hire date as the LeerEscalar default.
        /// </summary>
        public DateTime NovPerFechaIniAnteriorAFecha(string CodConcepto, DateTime FechaCorte, int MesesAtras)
        {
            DateTime valor;

            DateTime FechaIni = EVROLIN.HG.Comun.Fecha.MesesAtras(FechaCorte, MesesAtras, dtFechaIngreso);
            dcNovPerFechaIniAnteriorAFecha = Motor.CrearCommand(cnBD);
            try
            {
                // The strict < on FechaIni means a novelty starting exactly on the computed date
                // does not match. The lookup then falls to the default.
                dcNovPerFechaIniAnteriorAFecha.CommandText = "Select FechaIni from NovPeriodica_TCL where " +
                    "NumVinculacion=" + Motor.CrearParam(dcNovPerFechaIniAnteriorAFecha, "NumVinculacion") +
                    " and CodConcepto=" + Motor.CrearParam(dcNovPerFechaIniAnteriorAFecha, "CodConcepto") +
                    " and FechaIni  <" + Motor.CrearParam(dcNovPerFechaIniAnteriorAFecha, "Fecha", DbType.Date) +
                    " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)";
                Motor.ValorParam(dcNovPerFechaIniAnteriorAFecha, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcNovPerFechaIniAnteriorAFecha, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcNovPerFechaIniAnteriorAFecha, "Fecha", FechaIni);
                valor = (DateTime)Motor.LeerEscalar(dcNovPerFechaIniAnteriorAFecha, dtFechaIngreso);
                return valor;
            }
            finally
            {
                if ((dcNovPerFechaIniAnteriorAFecha != null))
                    dcNovPerFechaIniAnteriorAFecha.Dispose();
            }
        }

        /// <summary>
        /// Day-weighted average of Valor over the periodic novelties of CodConcepto that start
        /// between the date from NovPerFechaIniAnteriorAFecha and FechaCorte. Each novelty is
        /// clipped as in BasicoPromedio, and a null FechaFin runs up to FechaCorte.
        /// </summary>
        public decimal NovPerPromedio(string CodConcepto, DateTime FechaCorte, int MesesAtras)
        {
            decimal valor;
            int DiffDia = 0, DifTotal = 0;
            decimal Suma = 0;
            IDataReader drd;
            DateTime FechaIni = NovPerFechaIniAnteriorAFecha(CodConcepto, FechaCorte, MesesAtras);
            DateTime vFechaFin, vFechaIni;

            dcNovPerPromedio = Motor.CrearCommand(cnBD);
            try
            {
                dcNovPerPromedio.CommandText = "Select FechaIni,FechaFin,Valor from NovPeriodica_TCL where " +
                    "NumVinculacion=" + Motor.CrearParam(dcNovPerPromedio, "NumVinculacion") +
                    " and CodConcepto=" + Motor.CrearParam(dcNovPerPromedio, "CodConcepto") +
                    " and FechaIni Between " + Motor.CrearParam(dcNovPerPromedio, "FechaIni", DbType.Date) +
                    " and " + Motor.CrearParam(dcNovPerPromedio, "FechaFin", DbType.Date);
                Motor.ValorParam(dcNovPerPromedio, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcNovPerPromedio, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcNovPerPromedio, "FechaIni", FechaIni);
                Motor.ValorParam(dcNovPerPromedio, "FechaFin", FechaCorte);
            }
            finally
            {
                if ((dcNovPerPromedio != null))
                    dcNovPerPromedio.Dispose();
            }

            cnBD.Open();
            try
            {
                drd = Motor.CrearDataReader(dcNovPerPromedio);
                while (drd.Read())
                {
                    vFechaFin = FechaCorte;
                    if (drd["FechaFin"] != DBNull.Value)
                        if ((DateTime)drd["FechaFin"] < vFechaFin)
                            vFechaFin = (DateTime)drd["FechaFin"];
                    vFechaIni = (DateTime)drd["FechaIni"];
                    if ((DateTime)drd["FechaIni"] < FechaIni)
                        vFechaIni = FechaIni;
                    DiffDia = EVROLIN.HG.Comun.Fecha.DiferenciaDias(vFechaIni, vFechaFin);
                    DifTotal += DiffDia;
                    Suma += (decimal)drd["Valor"] * DiffDia;
                }
                drd.Close();
                drd.Dispose();
                // Unlike BasicoPromedio, having no days to weigh is not an error here: the average
                // is simply zero.
                if (DifTotal == 0)
                    valor = decimal.Zero;
                else
                    valor = Suma / DifTotal;
            }
            finally
            {
                cnBD.Close();
            }
            return valor;
        }

        /// <summary>
        /// Returns the Valor of ValorGrupo_TCL for Grupo and Elemento in force on Fecha, with
        /// decimal.Zero as the default. FechaIni must be strictly before Fecha, so a value starting
        /// on Fecha itself is not yet used.
        /// </summary>
        public decimal ValorGrupo(string Grupo, string Elemento, DateTime Fecha)
        {
            dcValorGrupo = Motor.CrearCommand(cnBD);
            try
            {
                dcValorGrupo.CommandText = "Select Valor from ValorGrupo_TCL where Grupo=" +
                    Motor.CrearParam(dcValorGrupo, "Grupo") +
                    " and Elemento=" + Motor.CrearParam(dcValorGrupo, "Elemento") +
                    " and FechaIni  <" + Motor.CrearParam(dcValorGrupo, "Fecha", DbType.Date) +
                    " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)";
                Motor.ValorParam(dcValorGrupo, "Grupo", Grupo);
                Motor.ValorParam(dcValorGrupo, "Elemento", Elemento);
                Motor.ValorParam(dcValorGrupo, "Fecha", Fecha);
                return (decimal)Motor.LeerEscalar(dcValorGrupo, decimal.Zero);
            }
            finally
            {
                if ((dcValorGrupo != null))
                    dcValorGrupo.Dispose();
            }
        }

        /// <summary>
        /// Sums Valor over every periodic novelty of CodConcepto on this link in force on Fecha,
        /// with the same strict start test as ValorGrupo. SQL SUM over no rows yields NULL, and
        /// decimal.Zero is passed as the LeerEscalar default.
        /// </summary>
        public decimal NovPeriodicaValor(string CodConcepto, DateTime Fecha)
        {
            dcNovPeriodicaValor = Motor.CrearCommand(cnBD);
            try
            {
                dcNovPeriodicaValor.CommandText = "Select Sum(Valor) from NovPeriodica_TCL where " +
                    "NumVinculacion=" + Motor.CrearParam(dcNovPeriodicaValor, "NumVinculacion") +
                    " and CodConcepto=" + Motor.CrearParam(dcNovPeriodicaValor, "CodConcepto") +
                    " and FechaIni  <" + Motor.CrearParam(dcNovPeriodicaValor, "Fecha", DbType.Date) +
                    " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)";
                Motor.ValorParam(dcNovPeriodicaValor, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcNovPeriodicaValor, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcNovPeriodicaValor, "Fecha", Fecha);
                return (decimal)Motor.LeerEscalar(dcNovPeriodicaValor, decimal.Zero);
            }
            finally
            {
                if ((dcNovPeriodicaValor != null))
                    dcNovPeriodicaValor.Dispose();
            }
        }

        /// <summary>
        /// Sums the ValorSigno("L") expression over liquidation rows in state 'H' for this employee
        /// link whose concept belongs to collection CodColeccion. The join is made through
        /// ColeccionConcepto_TCL.
        /// </summary>
        public decimal SumaNominaHistorica(string CodNomina, string CodColeccion)
        {
            dcSumaNominaHistorica = Motor.CrearCommand(cnBD);
            try
            {
                dcSumaNominaHistorica.CommandText = "Select Sum(" +
                    ValorSigno("L") + ") from " + _tablaLiquidacion + " L,ColeccionConcepto_TCL CC where " +
                    "L.CodConcepto = CC.CodConcepto and " +
                    "Estado='H' and CodEmpleado=" + Motor.CrearParam(dcSumaNominaHistorica, "CodEmpleado") +
                    " and NumVinculacion=" + Motor.CrearParam(dcSumaNominaHistorica, "NumVinculacion") +
                    " and CodNomina like " + Motor.CrearParam(dcSumaNominaHistorica, "CodNominaLike") +
                    " and CodColeccion =" + Motor.CrearParam(dcSumaNominaHistorica, "CodColeccion");
                Motor.ValorParam(dcSumaNominaHistorica, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcSumaNominaHistorica, "NumVinculacion", dNumVinculacion);
                // CodNomina is matched as a prefix, so "AB" becomes "AB%" and matches every
                // payroll code starting with AB. Any % or _ inside CodNomina also acts as a LIKE
                // wildcard.
                Motor.ValorParam(dcSumaNominaHistorica, "CodNominaLike", CodNomina + "%");
                Motor.ValorParam(dcSumaNominaHistorica, "CodColeccion", CodColeccion);
                return (decimal)Motor.LeerEscalar(dcSumaNominaHistorica, decimal.Zero);
            }
            finally
            {
                if ((dcSumaNominaHistorica != null))
                    dcSumaNominaHistorica.Dispose();
            }
        }

        /// <summary>
        /// Same filter as SumaNominaHistorica, but it sums ValorSigno("ValorIni", "L") multiplied
        /// by the Signo column.
        /// </summary>
        public decimal SumaNominaHistValorIni(string CodNomina, string CodColeccion)
        {
            dcSumaNominaHistValorIni = Motor.CrearCommand(cnBD);
            try
            {
                dcSumaNominaHistValorIni.CommandText = "Select Sum(" +
                    ValorSigno("ValorIni", "L") + "*Signo) from " + _tablaLiquidacion + " L,ColeccionConcepto_TCL CC where " +
                    "L.CodConcepto = CC.CodConcepto and " +
                    "Estado='H' and CodEmpleado=" + Motor.CrearParam(dcSumaNominaHistValorIni, "CodEmpleado") +
                    " and NumVinculacion=" + Motor.CrearParam(dcSumaNominaHistValorIni, "NumVinculacion") +
                    " and CodNomina like " + Motor.CrearParam(dcSumaNominaHistValorIni, "CodNominaLike") +
                    " and CodColeccion =" + Motor.CrearParam(dcSumaNominaHistValorIni, "CodColeccion");
                Motor.ValorParam(dcSumaNominaHistValorIni, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcSumaNominaHistValorIni, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcSumaNominaHistValorIni, "CodNominaLike", CodNomina + "%");
                Motor.ValorParam(dcSumaNominaHistValorIni, "CodColeccion", CodColeccion);
                return (decimal)Motor.LeerEscalar(dcSumaNominaHistValorIni, decimal.Zero);
            }
            finally
            {
                if ((dcSumaNominaHistValorIni != null))
                    dcSumaNominaHistValorIni.Dispose();
            }
        }

        /// <summary>
        /// Returns the Valor of CodVariable in force on Fecha for scheme dCodEsquema or for no
        /// scheme. It uses the same descending ordering as FondoEmpresa, so a scheme-specific value
        /// with a positive code comes ahead of the generic one.
        /// </summary>
        public decimal VariableFecha(string CodVariable, DateTime Fecha)
        {
            object Valor;
            dcVariableFecha = Motor.CrearCommand(cnBD);
            try
            {
                dcVariableFecha.CommandText = "Select Valor from VariableEsquema_TCL where " +
                    "FechaIni  <=" + Motor.CrearParam(dcVariableFecha, "Fecha", DbType.Date) +
                    " and CodVariable=" + Motor.CrearParam(dcVariableFecha, "CodVariable") +
                    " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)" +
                    " and (CodEsquema=" + Motor.CrearParam(dcVariableFecha, "CodEsquema") +
                    " or CodEsquema is null) order by " + Motor.Sql.SiNulo("CodEsquema", "0") + " desc";
                Motor.ValorParam(dcVariableFecha, "CodVariable", CodVariable);
                Motor.ValorParam(dcVariableFecha, "Fecha", Fecha);
                Motor.ValorParam(dcVariableFecha, "CodEsquema", dCodEsquema);
            }
            finally
            {
                if ((dcVariableFecha != null))
                    dcVariableFecha.Dispose();
            }
            Valor = Motor.LeerEscalar(dcVariableFecha, DBNull.Value);
            // A missing variable is an error, not zero. The message gives the date but not
            // CodVariable.
            if (Valor == DBNull.Value)
                throw new ApplicationException(string.Format("Parametro no encontrado para fecha {0}", Fecha));
            return (decimal)Valor;
        }

        /// <summary>
        /// Sums health-plan costs from one of two tables, chosen by Entidad ("C" or "F", any case),
        /// for rows of the titular document dCodEmpleado whose initial or final period lies within
        /// FechaIni..FechaFin. Any other Entidad returns zero.
        /// </summary>
        public decimal SumaColFam(string Entidad, DateTime FechaIni, DateTime FechaFin, string TipoAportante)
        {
            dcSelSumPrepagada = null;
            if ((dcSelSumPrepagada == null))
            {
                // Entidad is upper-cased before the comparison, so a null Entidad raises
                // NullReferenceException. TipoAportante is treated the same way below.
                if (string.Compare(Entidad.ToUpper(), "C", true) == 0)
                {
                    dcSelSumPrepagada = Motor.CrearCommand(cnBD);
                    // TipoAportante EMPLEADO sums COSTOBENEMPLEADO, and PATRONO adds the sums of
                    // COSTOBENPATRONO and IVAPATRONO, each with nulls read as 0. Any other value
                    // selects the literal '0'.
                    dcSelSumPrepagada.CommandText =
                        "SELECT " + (string.Compare(TipoAportante.ToUpper(), "EMPLEADO", true) == 0 ? " Sum(C.COSTOBENEMPLEADO) " :
                         (string.Compare(TipoAportante.ToUpper(), "PATRONO", true) == 0 ? " ( SUM(" + Motor.Sql.SiNulo("C.COSTOBENPATRONO", "0") +
                            ") + SUM(" + Motor.Sql.SiNulo("C.IVAPATRONO", "0") + "))" :
                            " '0' ")) +
                         @"
                                                  FROM COLSANITAS_TCL C
                                                  WHERE 
                                                    C.NUMDOCUMENTOTITULAR = " + Motor.CrearParam(dcSelSumPrepagada, "numdocumentotitular", dCodEmpleado) + @"
                                                    AND (C.PERIODOINICIAL BETWEEN " + Motor.CrearParam(dcSelSumPrepagada, "FechaIni", DbType.Date) +
                        " AND " + Motor.CrearParam(dcSelSumPrepagada, "FechaFin", DbType.Date) + @"
                                                         OR C.PERIODOFINAL BETWEEN " + Motor.NombreParam("FechaIni") +
                        " AND " + Motor.NombreParam("FechaFin") + @"
                                                         )";
                    // The titular document parameter was given its value when CrearParam was
                    // called, so only the two dates are bound here.
                    Motor.ValorParam(dcSelSumPrepagada, "FechaIni", FechaIni);
                    Motor.ValorParam(dcSelSumPrepagada, "FechaFin", FechaFin);
                    return (decimal)Motor.LeerEscalar(dcSelSumPrepagada, decimal.Zero);
                }
                else
                {
                    // Same query shape as the "C" branch, against the table used for "F", with the
                    // F alias.
                    if (string.Compare(Entidad.ToUpper(), "F", true) == 0)
                    {
                        dcSelSumPrepagada = Motor.CrearCommand(cnBD);
                        dcSelSumPrepagada.CommandText =
                            "SELECT " + (string.Compare(TipoAportante.ToUpper(), "EMPLEADO", true) == 0 ? " Sum(F.COSTOBENEMPLEADO) " :
                                (string.Compare(TipoAportante.ToUpper(), "PATRONO", true) == 0 ? " ( SUM(" + Motor.Sql.SiNulo("F.COSTOBENPATRONO", "0") +
                                @") + SUM(" + Motor.Sql.SiNulo("F.IVAPATRONO", "0") + "))" :
                                    " '0' ")) +
                            @"
                                                  FROM FAMISANAR_TCL F
                                                  WHERE                                                             
                                                    F.NUMDOCUMENTOTITULAR = " + Motor.CrearParam(dcSelSumPrepagada, "numdocumentotitular", dCodEmpleado) + @"
                                                    AND (F.PERIODOINICIAL BETWEEN " + Motor.CrearParam(dcSelSumPrepagada, "FechaIni", DbType.Date) +
                            " AND " + Motor.CrearParam(dcSelSumPrepagada, "FechaFin", DbType.Date) + @"
                                                         OR F.PERIODOFINAL BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + @"
                                                         )";
                        Motor.ValorParam(dcSelSumPrepagada, "FechaIni", FechaIni);
                        Motor.ValorParam(dcSelSumPrepagada, "FechaFin", FechaFin);
                        return (decimal)Motor.LeerEscalar(dcSelSumPrepagada, decimal.Zero);
                    }
                    else
                    {
                        // An unrecognised Entidad gives zero without running any query.
                        return decimal.Zero;
                    }
                }
            }
            else
            {
                return decimal.Zero;
            }
        }

        /// <summary>
        /// Runs the SQL text passed in ComandoSql and returns the first column of its first row.
        /// With no value and ValorDefecto empty, it throws. Otherwise it substitutes ValorDefecto,
        /// converted according to Tipo.
        /// </summary>
        public object FuncionEjecutar(String CodFuncion, String ComandoSql, string ValorDefecto, string Tipo)
        {
            object valor = DBNull.Value;
            string situacion = "";
            dcFuncionEjecutar = Motor.CrearCommand(cnBD);
            try
            {
                dcFuncionEjecutar.CommandText = ComandoSql;
            }
            finally
            {
                if ((dcFuncionEjecutar != null))
                    dcFuncionEjecutar.Dispose();
            }

            cnBD.Open();
            try
            {
                IDataReader drd = Motor.CrearDataReader(dcFuncionEjecutar);
                // A second row is reported as an error even when the first row held a value. The
                // message names CodFuncion.
                if (drd.Read())
                {
                    valor = drd[0];
                    if (drd.Read())
                        situacion = "La funcion " + CodFuncion + " retorna mas de un valor";
                }
                // A null first column and an empty result set are handled the same way.
                if (valor == DBNull.Value)
                    if (ValorDefecto == "")
                        situacion = "La funcion " + CodFuncion + " no retorna valor";
                    else
                        switch (Tipo)
                        {
                            // Tipo "S" keeps the default as text, "F" parses it with
                            // Fecha.ParseFecha and "N" with Decimal.Parse. Any other Tipo leaves
                            // DBNull.Value as the result.
                            case "S":
                                valor = ValorDefecto;
                                break;
                            case "F":
                                valor = Fecha.ParseFecha(ValorDefecto);
                                break;
                            case "N":
                                // Decimal.Parse reads the text with the current culture's number
                                // format. A FormatException passes to the caller, and cnBD is
                                // still closed by the finally block.
                                valor = Decimal.Parse(ValorDefecto);
                                break;
                        }
                drd.Close();
                drd.Dispose();
            }
            finally
            {
                cnBD.Close();
            }

            // The stored error is raised only after the reader and connection are closed, so cnBD
            // is never left open by this exception.
            if (situacion != "") throw new ApplicationException(situacion);
            return valor;
        }
    }
	
}
