/*
 * Turns one payroll run into a tab-separated flat file with one line per employee link row from
 * the main query. Inicializar stores the request, marks it in process and deserializes its
 * parameters, so it must run before Ejecutar. Ejecutar first pivots the liquidated concept sums
 * into one DataTable row per NumVinculacion. It then loads three lookup tables for days and
 * percentages and writes a header built from the pivot's columns. Each main-query row is written
 * with its identity columns, optional fund columns and concept columns. The header builders and
 * the detail builders must emit columns in the same order, and progress and errors are recorded
 * through PeticionBD.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;


namespace EvbeLio.Rpt.CL
{
    public class SabanaNominaV2 : BaseBD, IArchivosPLanos
    {
        string sNombreClase;
        /// <summary>
        /// Module code taken from the last two characters of the namespace, e.g. "EvbeLio.Rpt.CL"
        /// gives "CL"; it is passed to the error handler in Ejecutar.
        /// </summary>
        string sModulo;
        string sParamXML = "";
        string sEspacioNombres;
        /// <summary>
        /// Request identifier and output options set by Inicializar; CodPeticion is the key for
        /// every CambiarEstado status update.
        /// </summary>
        long CodPeticion;
        Boolean bCterEspeciales;
        Boolean bArchivoBase;
        public System.Data.IDbConnection cnBD;
        PeticionBD bdPeticion;
        /// <summary>
        /// Deserialized request parameters. By index, 0 is the payroll code, 1 the concept
        /// collection, 2 the comma-separated fund types, 3 the cost-center prefix and 4 the scheme
        /// group.
        /// </summary>
        PeticionReporte oPeticionReporte;
        System.Data.DataTable dt;
        /// <summary>
        /// Lookup tables loaded once per run in Ejecutar: dt2 holds days per concept, dt3
        /// range-based values and dt4 periodic-novelty values, each with NUMVINCULACION,
        /// CODCONCEPTO and VALOR columns.
        /// </summary>
        private System.Data.DataTable dt2;
        private System.Data.DataTable dt3;
        private System.Data.DataTable dt4;

        /// <summary>
        /// Second connection, used only by the fund command so that fund lookups can run while the
        /// main reader is open on cnBD.
        /// </summary>
        public IDbConnection cnBD2;


        /// <summary>
        /// Captures the class name and namespace once; the file generator and the error handler
        /// both use them later.
        /// </summary>
        public SabanaNominaV2(Motor MotorBD) : base(MotorBD)
        {
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar, so Inicializar must already
        /// have been called.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        #region Métodos Privados


        /// <summary>
        /// Returns the position where a new column keeps the columns from ColumnaInicio onward in
        /// ascending name order. It scans for the first name that compares greater than or equal to
        /// NuevaColumna. The new column has already been added at the end, so the scan at worst
        /// stops on itself. Example: with columns [key, "D:010", "I:005", "A:100"] and "A:100"
        /// added, "D:010" compares greater, so the result is 1 and the order becomes A, D, I.
        /// </summary>
        int OrdinalColumna(System.Data.DataTable dt, int ColumnaInicio, string NuevaColumna)
        {
            int i;

            for (i = ColumnaInicio; i < dt.Columns.Count; i++)
                if (String.Compare(dt.Columns[i].ColumnName, NuevaColumna) >= 0) break;

            return i;
        }



        /// <summary>
        /// Converts a reader of (key, column name, amount) rows into a wide table with one row per
        /// key and one decimal column per distinct name, summing amounts that share a key and name.
        /// A row is started when the key changes and added when the next key differs or the reader
        /// ends. The reader must therefore come sorted by its first column, otherwise one key would
        /// produce several rows.
        /// </summary>
        public System.Data.DataTable Pivote(IDataReader drDatos)
        {
           
            System.Data.DataTable dt = new System.Data.DataTable("Pivote");
            System.Data.DataRow dr = null;

            int ColPri = 0;
            int ColSeg = 1;

            // Column 0 holds the key (NumVinculacion) as text; Ejecutar later makes it the primary
            // key for Rows.Find.
            dt.Columns.Add(drDatos.GetName(ColPri), Type.GetType("System.String"));

            // An empty reader yields a table with only the key column and no rows.
            if (drDatos.Read())
            {
                String sCol;
                String sValPri, sValPriAnt;

                
                sValPriAnt = "";
                sValPri = drDatos.GetValue(ColPri).ToString();
                Boolean bContinuar = false;
                
                while (!bContinuar)
                {
                    // A new key gets a fresh detached row; for the same key the row from the
                    // earlier iteration keeps accumulating.
                    if (sValPri != sValPriAnt)
                    {
                        dr = dt.NewRow();
                        dr[ColPri] = sValPri;
                    }

                    sCol = drDatos.GetValue(ColSeg).ToString();

                    // First time a concept name appears, its column is created and slotted in
                    // sorted position, so the pivot's columns come out grouped by type prefix.
                    // DefaultValue 0 makes later new rows start at zero.
                    // ConstruirDetalleConTotales also reads DBNull as zero.
                    if (!dt.Columns.Contains(sCol))
                    {
                        System.Data.DataColumn dc = dt.Columns.Add(sCol, Type.GetType("System.Decimal"));
                        dc.SetOrdinal(OrdinalColumna(dt, 1, sCol));
                        dc.DefaultValue = 0;

                        dr[sCol] = 0;
                    }

                    // Adds this amount to whatever the row already holds for the column. Example:
                    // rows (7,"I:005",100) and (7,"I:005",50) leave 150 in row 7's "I:005".
                    dr[sCol] = (decimal)dr[sCol] + drDatos.GetDecimal(2);
                    sValPriAnt = sValPri;

                    // The next key is read before the current row is added; at the end an empty
                    // key forces the final row to be added and stops the loop.
                    if (drDatos.Read())
                        sValPri = drDatos.GetValue(ColPri).ToString();
                    else
                    {
                        sValPri = "";
                        bContinuar = true;
                    }

                    if (sValPri != sValPriAnt)
                    {
                        dt.Rows.Add(dr);
                    }
                }
            }
            return dt;
        }

        private string ConstruirDetalleConTotales(System.Data.DataTable dt, System.Data.DataRow dr, string Encabezado, string CodNomina, string Numvinculacion, System.Data.DataTable dt3, System.Data.DataTable dt4, System.Data.DataTable dt5)
        {
            string[] DatosCol;
            // Rows of the three lookup tables, searched below by NUMVINCULACION and CODCONCEPTO;
            // Field<decimal> requires those columns to be decimal.
            System.Data.DataRow[] drDiasNOM = dt3.Select();
            System.Data.DataRow[] drDiasPT = dt4.Select();
            System.Data.DataRow[] drProRetNom = dt5.Select();

            #region Sumatorias
            decimal nValor;
            decimal nSumI = 0;
            string sDetalleI = "";
            decimal nSumD = 0;
            string sDetalleD = "";
            decimal nSumA = 0;
            string sDetalleA = "";
            decimal nSumR = 0;
            string sDetalleR = "";
            decimal nSumP = 0;
            string sDetalleP = "";
            string sDetalleND = "";
            string sDetalleNF = "";
            #endregion

            // Starts at 1 to skip the key column. Column order is alphabetical, but each value
            // goes into the string for its prefix, so output order is set by the return
            // expression.
            for (int i = 1; i < dt.Columns.Count; i++)
            {
                // DBNull appears for concepts the employee did not have and counts as zero.
                if (dr[i] != DBNull.Value)
                    nValor = (decimal)dr[i];
                else nValor = 0;

                // Pivot column names have the form type:code, e.g. "I:005" gives type "I" and code
                // "005".
                DatosCol = dt.Columns[i].ColumnName.Split(new char[] { ':' });
                switch (DatosCol[0])
                {
                    case "I":
                        nSumI = nSumI + nValor;
                        if (nValor != 0)
                        {
                            // An income concept is followed by its days column. The header always
                            // emits code+"DIAS" for income concepts, so this check normally
                            // passes. FirstOrDefault yields 0 when the days table has no matching
                            // row.
                            sDetalleI = sDetalleI + nValor.ToString() + "\t";
                            string[] EncabezadoDias = Encabezado.Split(new char[] { Convert.ToChar("\t") });
                            if (EncabezadoDias.Contains(DatosCol[1] + "DIAS"))
                            {
                                sDetalleI = sDetalleI + drDiasNOM.Where(x => x.Field<decimal>("NUMVINCULACION") == decimal.Parse(Numvinculacion) && x.Field<string>("CODCONCEPTO") == DatosCol[1].ToString()).Select(x => x.Field<decimal>("VALOR")).FirstOrDefault() + "\t";
                            }

                            // An extra column is added when the concept code equals configuration
                            // 6503 (range value from dt3) or 6504 (novelty value from dt4). This
                            // matches the "%" columns that ConstruirEncabezado adds for the same
                            // codes.
                            if (Motor.LeerConfiguracion(6503, "N") == DatosCol[1])
                            {
                                sDetalleI = sDetalleI + drDiasPT.Where(x => x.Field<decimal>("NUMVINCULACION") == decimal.Parse(Numvinculacion) && x.Field<string>("CODCONCEPTO") == DatosCol[1].ToString()).Select(x => x.Field<decimal>("VALOR")).FirstOrDefault() + "\t";
                            }

                            if (Motor.LeerConfiguracion(6504, "N") == DatosCol[1])
                            {
                                sDetalleI = sDetalleI + drProRetNom.Where(x => x.Field<decimal>("NUMVINCULACION") == decimal.Parse(Numvinculacion) && x.Field<string>("CODCONCEPTO") == DatosCol[1].ToString()).Select(x => x.Field<decimal>("VALOR")).FirstOrDefault() + "\t";
                            }
                        }
                        else
                        {
                            // A zero income value still emits blanks for every extra column it
                            // would have, keeping the line aligned with the header.
                            sDetalleI = sDetalleI + " \t";
                            string[] EncabezadoDias = Encabezado.Split(new char[] { Convert.ToChar("\t") });
                            if (EncabezadoDias.AsQueryable().Contains(DatosCol[1] + "DIAS"))
                            {
                                sDetalleI = sDetalleI + " \t";
                            }
                            if (Motor.LeerConfiguracion(6503, "N") == DatosCol[1])
                            {
                                sDetalleI = sDetalleI + " \t";
                            }

                            if (Motor.LeerConfiguracion(6504, "N") == DatosCol[1])
                            {
                                sDetalleI = sDetalleI + " \t";
                            }
                        }
                        break;
                    case "D":
                        nSumD = nSumD + nValor;
                        if (nValor != 0)
                            sDetalleD = sDetalleD + nValor.ToString() + "\t";
                        else
                            sDetalleD = sDetalleD + " \t";
                        break;
                    case "A":
                        nSumA = nSumA + nValor;
                        if (nValor != 0)
                            sDetalleA = sDetalleA + nValor.ToString() + "\t";
                        else
                            sDetalleA = sDetalleA + " \t";
                        break;
                    case "R":
                        nSumR = nSumR + nValor;
                        if (nValor != 0) sDetalleR = sDetalleR + nValor.ToString() + "\t";
                        else
                            sDetalleR = sDetalleR + " \t";
                        break;
                    case "P":
                        nSumP = nSumP + nValor;
                        if (nValor != 0) sDetalleP = sDetalleP + nValor.ToString() + "\t";
                        else
                            sDetalleP = sDetalleP + " \t";
                        break;
                    // N and F concepts are listed but not totaled; Ejecutar's pivot query only
                    // includes them when they belong to the requested collection.
                    case "N":
                        if (nValor != 0) sDetalleND = sDetalleND + nValor.ToString() + "\t";
                        else
                            sDetalleND = sDetalleND + " \t";
                        break;
                    case "F":
                        if (nValor != 0) sDetalleNF = sDetalleNF + nValor.ToString() + "\t";
                        else
                            sDetalleNF = sDetalleNF + " \t";
                        break;


                }
            }

            drDiasNOM = null;
            drDiasPT = null;
            drProRetNom = null;

            return sDetalleND + sDetalleNF + sDetalleI + nSumI.ToString() + "\t" +
                    sDetalleD + nSumD.ToString() + "\t" + (nSumI - nSumD).ToString() + "\t" +
                    sDetalleA + nSumA.ToString() + "\t" +
                    sDetalleR + nSumR.ToString() + "\t" + (nSumA - nSumR).ToString() + "\t" + (nSumI + nSumA - nSumR).ToString() + "\t" +
                    sDetalleP + nSumP.ToString();

        }
            
        /// <summary>
        /// Builds the header that matches ConstruirDetalleFondos and ConstruirDetalleConTotales
        /// column for column. It walks the pivot columns in the same order, appends total and net
        /// labels at the same points, and optionally prefixes two fund columns per fund type.
        /// </summary>
        private string ConstruirEncabezado(System.Data.DataTable dt, Boolean ValidarSiFondoValido)
        {
            string[] ColPri;
            string EncabezadoI = "";
            string EncabezadoD = "";
            string EncabezadoA = "";
            string EncabezadoR = "";
            string EncabezadoP = "";
            string EncabezadoND = "";
            string EncabezadoNF = "";

            for (int i = 1; i < dt.Columns.Count; i++)
            {
                ColPri = dt.Columns[i].ColumnName.Split(new char[] { ':' });
                switch (ColPri[0])
                {
                    case "I":
                        EncabezadoI = EncabezadoI + ColPri[1] + "\t";
                        // Every income concept gets a days column here; the detail builder relies
                        // on finding this name in the header.
                        EncabezadoI = EncabezadoI + ColPri[1] + "DIAS" + "\t";

                        // Adds a "%"-prefixed column when the code equals configuration 6503 or
                        // 6504, mirroring the extra values in ConstruirDetalleConTotales.
                        if (ColPri[1] == Motor.LeerConfiguracion(6503, "PGPRT"))
                        {
                            EncabezadoI = EncabezadoI + "%" + Motor.LeerConfiguracion(6503, "PGPRT").ToString() + "\t";
                        }

                            if (ColPri[1] == Motor.LeerConfiguracion(6504, "PGANT"))
                            {
                            EncabezadoI = EncabezadoI + "%" + Motor.LeerConfiguracion(6504, "PGANT").ToString() + "\t";
                        }
                        break;
                    case "D":
                        EncabezadoD = EncabezadoD + ColPri[1] + "\t";
                        break;
                    case "A":
                        EncabezadoA = EncabezadoA + ColPri[1] + "\t";
                        break;
                    case "R":
                        EncabezadoR = EncabezadoR + ColPri[1] + "\t";
                        break;
                    case "P":
                        EncabezadoP = EncabezadoP + ColPri[1] + "\t";
                        break;
                    case "N":
                        EncabezadoND = EncabezadoND + ColPri[1] + "\t";
                        break;
                    case "F":
                        EncabezadoNF = EncabezadoNF + ColPri[1] + "\t";
                        break;

                }

            }


            // The fund part is emitted only when Ejecutar found every fund-type entry numeric,
            // because the list is placed directly into the SQL text.
            string sFondoNit = "";

            if (ValidarSiFondoValido)
            {
                string CodFondoTipo = oPeticionReporte.Params.Count > 2 ? (oPeticionReporte.ResultadoParametro(2)).ToString() : "";
                // Assigns the new connection to the cnBD field. After this call the field refers
                // to this connection, which is closed and disposed here. The connection Ejecutar
                // created is still disposed by its own using.
                using (IDbConnection cnFondo = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    using (IDbCommand dcFondo = Motor.CrearCommand(cnBD))
                    {
                        // Ordered by CodFondoTipo so the header pairs follow the same ascending
                        // order as the numerically sorted slots in ConstruirDetalleFondos.
                        dcFondo.CommandText = " Select FondoTipo From fondotipo_tpp Where CodFondoTipo in (" + CodFondoTipo + ") Order by CodFondoTipo";
                        IDataReader drFondo;
                        drFondo = Motor.EjecutarReader(dcFondo);
                        while (drFondo.Read())
                        {
                            sFondoNit = sFondoNit + "Nit " + drFondo["FondoTipo"].ToString() + "\t";
                            sFondoNit = sFondoNit + "Fondo " + drFondo["FondoTipo"].ToString() + "\t";
                        }
                    }
                    cnBD.Close();
                    cnBD.Dispose();
                }
            }
            // Fund columns first, then N, F and the income block, then the fixed total labels in
            // the order the detail builder writes its totals.
            return sFondoNit +
                    EncabezadoND + EncabezadoNF + EncabezadoI + "Total Ingresos\t" +
                    EncabezadoD + "Total Deducciones\tNeto a Pagar\t" + EncabezadoA + "Total Aportes\t" +
                    EncabezadoR + "Total Recuperaciones\tNeto Aportes\tCosto Empleado (I+A-R)\t" +
                    EncabezadoP + "Total Provisiones\t";

        }

        /// <summary>
        /// Returns the position of TipoFondo among the trimmed fund-type codes, or -1 when it is
        /// not present.
        /// </summary>
        private int BuscarIndiceTipoFondo(string[] sCodFondoTipo, string TipoFondo)
        {
            for (int i = 0; i < sCodFondoTipo.Length; i++)
            {
                if (sCodFondoTipo[i].Trim() == TipoFondo)
                    return i;
            }
            return -1;
        }


        /// <summary>
        /// Returns the fund part of one employee line: for each requested fund type in ascending
        /// numeric order, either "Nit\tTercero\t" or "\t\t" when the employee has no active fund of
        /// that type. This gives two columns per type, matching the header's Nit and Fondo pair. It
        /// opens cnBD2 per call and closes it in finally.
        /// </summary>
        private string ConstruirDetalleFondos(IDbCommand dcSelFondo, decimal CodEmpleado, System.DateTime Fecha)
        {
            string EncabezadoFondo = "";

            try
            {
                string CodFondoTipo = oPeticionReporte.Params.Count > 2 ? (oPeticionReporte.ResultadoParametro(2)).ToString() : "";
                // Example: "12, 3" splits into "12" and " 3". The numeric sort (decimal.Parse
                // accepts surrounding spaces) gives [" 3","12"], and the Trim in
                // BuscarIndiceTipoFondo lets "3" match its slot.
                string[] sCodFondoTipo = CodFondoTipo.Split(new char[] { ',' });
                Array.Sort(sCodFondoTipo, (a, b) => decimal.Parse(a).CompareTo(decimal.Parse(b)));
                string[] arregloFondos = new string[sCodFondoTipo.Length];
                // Parameters were created once by PrepararSentenciaFondoTipo; only their values
                // change per employee.
                cnBD2.Open();

                Motor.ValorParam(dcSelFondo, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcSelFondo, "Fecha", Fecha);
                IDataReader _drFondo;
                _drFondo = Motor.EjecutarReader(dcSelFondo);
                while (_drFondo.Read())
                {
                    // Each fund row fills the slot of its type; a second row of the same type
                    // overwrites the first.
                    int indiceFondo = BuscarIndiceTipoFondo(sCodFondoTipo, _drFondo["CodFondoTipo"].ToString());
                    arregloFondos[indiceFondo] = _drFondo["Nit"].ToString() + "\t" + _drFondo["Tercero"].ToString();
                }
                _drFondo.Close();

                // Empty slots still write two tabs so later columns stay under the right header.
                for (int i = 0; i < arregloFondos.Length; i++)
                {
                    if (arregloFondos[i] != null)
                        EncabezadoFondo = EncabezadoFondo + arregloFondos[i] + "\t";
                    else
                        EncabezadoFondo = EncabezadoFondo + "\t\t";
                }
            }
            finally
            {
                if (cnBD2.State == ConnectionState.Open) cnBD2.Close();
            }
            return EncabezadoFondo;

        }

        /// <summary>
        /// Prepares the main per-employee query with bound parameters for payroll, scheme group and
        /// cost center. The cost-center filter is a prefix LIKE, so "01" matches 01, 010 and 0125.
        /// DISTINCT collapses duplicates from the joins, but a NumVinculacion can still appear on
        /// several rows, and each such row gets the same pivot totals.
        /// </summary>
        private void PrepararSentenciaPrincipal(System.Data.IDbCommand dcSel, string codNomina, string CodCentroCosto, string Esquema)
        {
            dcSel.CommandText = "Select distinct " +
                                    "LB.CodNomina, "
                                    + "LB.FechaFin,"
                                    + "E.NumDocumento, "
                                    + "E.CodEmpleado, "
                                    + "V.NumVinculacion, "
                                    + "E.Empleado, "
                                    + "VD.CodCentroCosto, "
                                    + "CC.CentroCosto, "
                                    + "VD.CodCargoEmpresa, "
                                    + "CE.CargoEmpresa, "
                                    + "ES.Esquema, "
                                    + "LB.FechaFin,"
                                    + "VD.grado,"
                                    + "VD.gradoEncargo,"
                                    + "(SELECT CARGOEMPRESA FROM CargoEmpresa_tpp WHERE CODCARGOEMPRESA = VD.CODENCARGO ) AS CargoEncargo"
                                    + " from\r\n"
                                    + "LiquidacionBase_TCL LB \r\n"
                                    + "Inner Join VinculacionDet_TPP VD on LB.NumVinculacion = VD.NumVinculacion And LB.VinculacionDet = VD.VinculacionDet\r\n"
                                    + "Inner Join Vinculacion_TPP V on VD.NumVinculacion = V.NumVinculacion\r\n"
                                    + "Inner Join Empleado_VIPP E on V.CodEmpleado = E.CodEmpleado\r\n"
                                    + "Inner Join CentroCosto_TPP CC on VD.CodCentroCosto = CC.CodCentroCosto\r\n"
                                    + "Inner Join CargoEmpresa_tpp CE on VD.CodCargoEmpresa = CE.CodCargoEmpresa\r\n"
                                    + "Inner Join Esquema_TCL ES on VD.CodEsquema = ES.CodEsquema\r\n"
                                    + "Inner Join Dependencia_TEO D On VD.CodDependencia = D.CodDependencia\r\n"                                    
                                    + "Inner join EsquemaGrupoDET_TCL ED on ES.CodEsquema = ED.CodEsquema\r\n"
                                    + "Inner Join EsquemaGrupo_TCL EG on EG.CodEsquemaGrupo = ED.CodEsquemaGrupo\r\n"
                                    + "Inner Join Procesoliquidacion_Tcl Proliq on Proliq.codnomina=LB.codnomina\r\n"
                                    + "--- modifico\r\n"
                                    + "Inner Join Liquidacion_Tcl Liq_Tcl1 on Liq_Tcl1.codnomina=LB.codnomina \r\n"
                                    + "and\r\n"
                                    + "LB.NumVinculacion = Liq_Tcl1.NumVinculacion \r\n"
                                    + "And \r\n"
                                    + "LB.VinculacionDet = Liq_Tcl1.VinculacionDet\r\n"
                                    + "And\r\n"
                                    + "Liq_Tcl1.CodCentroCosto=VD.CodCentroCosto\r\n"
                                    +" Where \r\n"
                                    +" LB.CodNomina = " + Motor.CrearParam(dcSel, "CodNomina") + "\r\n"                                    
                                    +" and EG.CODESQUEMAGRUPO= " + Motor.CrearParam(dcSel, "Esquemas") + " AND CC.CODCENTROCOSTO LIKE " + Motor.CrearParam(dcSel, "CentroCosto") + Motor.Sql.Concat() + "'%' ";
            // Values are set after CrearParam calls have created the parameters inside the command
            // text.
            Motor.ValorParam(dcSel, "CodNomina", codNomina);
            Motor.ValorParam(dcSel, "CentroCosto", CodCentroCosto);
            Motor.ValorParam(dcSel, "Esquemas", Esquema);
        }

        /// <summary>
        /// Prepares the fund lookup for one employee and date. A fund counts when its effective
        /// date is on or before Fecha and it is not disaffiliated before Fecha. The second use of
        /// Fecha refers to the same parameter by name. The fund-type list is placed into the text,
        /// so this query is only executed when fondosValidos is true.
        /// </summary>
        private void PrepararSentenciaFondoTipo(IDbCommand dcSelFondo)
        {
            // Parameter 2 is read only when the request has more than two parameters; otherwise
            // the list is empty.
            string CodFondoTipo = oPeticionReporte.Params.Count > 2 ? ((oPeticionReporte.ResultadoParametro(2)).ToString() == null ? "" : (oPeticionReporte.ResultadoParametro(2)).ToString() ) : "";
            dcSelFondo.CommandText = "Select T.Nit,T.Tercero, FE.CodFondoTipo\r\n" +
                                            "From FondoXEmpleado_tpp FE\r\n"+
                                            "    Inner Join Terceros_TCL T On FE.CodFondo = T.CodTercero" +
                                            "\t\t\r\n" +
                                            "Where CodEmpleado = " + Motor.CrearParam(dcSelFondo, "CodEmpleado") + " And FechaEfectiva <= " + Motor.CrearParam(dcSelFondo, "Fecha", System.Data.DbType.Date, 0) + " And (FechaDesafiliacion >= " + Motor.NombreParam("Fecha") + " Or FechaDesafiliacion Is Null) And CodFondoTipo In (" + CodFondoTipo + ") order by CodFondoTipo";
        }
            
        /// <summary>
        /// Prepares the pivot source: one row per NumVinculacion, "type:code" and summed value,
        /// ordered by NumVinculacion as Pivote requires. Types I, D, A, R and P are always
        /// included. N and F are included only for concepts in the collection given by parameter 1.
        /// The cost-center filter is the same prefix LIKE as the main query.
        /// </summary>
        private void PrepararSentenciaPivote(System.Data.IDbCommand dcSelPivote, string codNomina, string CodCentroCosto)
        {
            // A DBNull collection becomes an empty string, so no N or F concept can match.
            string codColeccion = oPeticionReporte.ResultadoParametro(1) != DBNull.Value ? (oPeticionReporte.ResultadoParametro(1)).ToString() : "";


            dcSelPivote.CommandText = "Select " +
                "NumVinculacion , "
                + "TipoConcepto" + Motor.Sql.Concat() + Motor.Sql.Cadena(":") + Motor.Sql.Concat() + " CodConcepto ColPiv, "
                + "Sum(Valor) "
                + "From Liquidacion_TCL L "
                +" Where " +
                "CodNomina = " + Motor.CrearParam(dcSelPivote, "CodNomina") + "  AND L.CODCENTROCOSTO LIKE " + Motor.CrearParam(dcSelPivote, "CentroCosto") + Motor.Sql.Concat() + "'%' " +
                "And (TipoConcepto In ('I','D','A','R','P') Or (TipoConcepto In ('N','F') " +
                " And Exists (Select * " +
                " From ColeccionConcepto_tcl CC " +
                " Where CC.CodConcepto = L.CodConcepto And CC.CodColeccion = " + Motor.CrearParam(dcSelPivote, "CodColeccion") + "))) Group By NumVinculacion,TipoConcepto,CodConcepto Order By 1";
            Motor.ValorParam(dcSelPivote, "CodNomina", codNomina);
            Motor.ValorParam(dcSelPivote, "CodColeccion", codColeccion);
            Motor.ValorParam(dcSelPivote, "CentroCosto", CodCentroCosto);
        }

        /// <summary>
        /// Loads, per NumVinculacion and concept, the days to show beside income concepts. Each
        /// concept listed as input of alias COMPAGCONDIAS is paired with the summed value of its
        /// output concept in the same liquidation. The payroll code is embedded as a literal
        /// through Motor.Sql.Cadena rather than bound.
        /// </summary>
        private System.Data.DataTable PrepararSentenciaDias(string Codnomina)
        {
            
            
            System.Data.DataSet ds = new DataSet();
            using (System.Data.IDbConnection cn = Motor.CrearConnection())
            {
                using (System.Data.IDbCommand dc = Motor.CrearCommand(cn))
                {

                    dc.CommandText = " SELECT L.NUMVINCULACION NUMVINCULACION, SUM(L2.VALOR) VALOR , L.CODCONCEPTO CODCONCEPTO " +
                                      "  FROM LIQUIDACION_TCL L " +
                                      "  INNER JOIN ALIASNUMERODET_TH AL ON  AL.CODALIASNUMERO = 'COMPAGCONDIAS' AND AL.CODENTRADA = L.CODCONCEPTO" +
                                      "  INNER JOIN LIQUIDACION_TCL L2 ON L2.NUMVINCULACION = L.NUMVINCULACION AND L2.CODNOMINA = L.CODNOMINA AND L2.VINCULACIONDET = L.VINCULACIONDET AND L2.CODCONCEPTO = AL.CODSALIDA" +
                                      "  WHERE  L.CODNOMINA =" + Motor.Sql.Cadena(Codnomina) + " GROUP BY L.NUMVINCULACION, L.CODCONCEPTO"
                                        ;

                    cn.Open();
                    System.Data.IDbDataAdapter da = Motor.CrearDataAdapter(dc);
                    // The table name "SentenciaPrincipal" is the key used in the return statement
                    // below.
                    Motor.CargarDatos(ds, da, "SentenciaPrincipal");       
                    dc.Dispose();
                    cn.Close();
                }
            }
            return ds.Tables["SentenciaPrincipal"];
        }

        /// <summary>
        /// Loads, per NumVinculacion and concept, the value of the range row whose key is the alias
        /// CONPORCSABANA output concept and whose bounds contain that concept's liquidated value.
        /// The lower bound is inclusive and the upper exclusive, so with ranges [1000,2000) and
        /// [2000,3000) a value of 2000 falls in the second.
        /// </summary>
        private System.Data.DataTable PrepararSentenciaPorc1(string Codnomina)
        {


            System.Data.DataSet ds = new DataSet();
            using (System.Data.IDbConnection cn = Motor.CrearConnection())
            {
                using (System.Data.IDbCommand dc = Motor.CrearCommand(cn))
                {

                    dc.CommandText = " SELECT L.NUMVINCULACION NUMVINCULACION, L.CODCONCEPTO CODCONCEPTO, " +
                                     "  R.VALOR VALOR " +
                                     "  FROM LIQUIDACION_TCL L " +
                                     "  INNER JOIN ALIASNUMERODET_TH AD ON AD.CODALIASNUMERO = 'CONPORCSABANA' and L.CODCONCEPTO = AD.CODENTRADA " +
                                     "  INNER JOIN RANGO_TCL R ON  AD.CODSALIDA = R.CLAVE" +
                                     "  INNER JOIN LIQUIDACION_TCL L2 " +
                                     " ON L2.NUMVINCULACION = L.NUMVINCULACION AND L2.VINCULACIONDET = L.VINCULACIONDET AND L2.CODNOMINA = L.CODNOMINA " +
                                     " AND L2.CODCONCEPTO = AD.CODSALIDA" +
                                     "  WHERE  L.CODNOMINA =" + Motor.Sql.Cadena(Codnomina) + " AND L2.VALOR >= R.LIMINFERIOR AND L2.VALOR < R.LIMSUPERIOR "
                                    ;

                    cn.Open();
                    System.Data.IDbDataAdapter da = Motor.CrearDataAdapter(dc);
                    Motor.CargarDatos(ds, da, "SentenciaPrincipal");
                    dc.Dispose();
                    cn.Close();
                }
            }
            return ds.Tables["SentenciaPrincipal"];
        }

        /// <summary>
        /// Loads, per NumVinculacion and concept, the periodic novelty value for the alias
        /// CONPORCSABANA2 output concept. The novelty counts when the last day of the liquidation
        /// date lies between its start date and its end date. A missing end date is replaced by the
        /// last day of the payroll date. Grouping collapses duplicate novelty rows.
        /// </summary>
        private System.Data.DataTable PrepararSentenciaPorc2(string Codnomina)
        {
            System.Data.DataSet ds = new DataSet();
            using (System.Data.IDbConnection cn = Motor.CrearConnection())
            {
                using (System.Data.IDbCommand dc = Motor.CrearCommand(cn))
                {

                    dc.CommandText = " SELECT NOP.NUMVINCULACION NUMVINCULACION, L.CODCONCEPTO CODCONCEPTO, " +
                        " NOP.VALOR VALOR" +
                        " FROM " +
                        " LIQUIDACION_TCL l" +
                        "  INNER JOIN ALIASNUMERODET_TH AD ON AD.CODALIASNUMERO = 'CONPORCSABANA2' AND AD.codentrada = l.CODCONCEPTO " +
                        "  INNER JOIN Novperiodica_tcl nop ON L.NUMVINCULACION = NOP.NUMVINCULACION and nop.CODCONCEPTO = ad.codsalida" +
                        "  INNER JOIN LIQUIDACION_TCL L2 " +
                        " ON L2.NUMVINCULACION = L.NUMVINCULACION AND L2.VINCULACIONDET = L.VINCULACIONDET AND L2.CODNOMINA = L.CODNOMINA " +
                        " AND L2.CODCONCEPTO = nop.CODCONCEPTO " +
                        "  WHERE  L.CODNOMINA =" + Motor.Sql.Cadena(Codnomina) + " AND "+Motor.Sql.Last_day("L2.FECHA")+" BETWEEN nop.fechaini AND "+Motor.Sql.SiNulo("nop.fechafin ",Motor.Sql.Last_day("L2.FECHANOMINA")) + " GROUP BY " +
                        " NOP.NUMVINCULACION, " +
                        " NOP.VALOR, L.CODCONCEPTO"
                        ;

                    cn.Open();
                    System.Data.IDbDataAdapter da = Motor.CrearDataAdapter(dc);
                    Motor.CargarDatos(ds, da, "SentenciaPrincipal");
                    dc.Dispose();
                    cn.Close();
                }
            }
            return ds.Tables["SentenciaPrincipal"];
        }

        #endregion

        /// <summary>
        /// Drives the whole report. It reads the parameters, builds and keys the pivot, loads the
        /// lookup tables, validates the fund list and writes the header. It then streams the main
        /// query, writing one line per row, and finishes by storing the file and marking the
        /// request finished. Any exception marks the request as failed instead of propagating.
        /// </summary>
        public void Ejecutar()
        {

            IDbCommand dcSel;
            IDataReader _drSel;

            HerramientasReportes oHR = new HerramientasReportes(Motor);
            IDataReader dr;
            IDbCommand dcPivote;
            IDbCommand dcSelFondo;
            string CodNomina;
            string CodCentroCosto;
            DataTable dtPivote;
            string Esquema;
            bool fondosValidos;

            using (cnBD = Motor.CrearConnection())
            {
                // Two connections are needed because the main reader on cnBD stays open while fund
                // lookups run on cnBD2.
                using (cnBD2 = Motor.CrearConnection())
                {

                
                try
                {
                    // Parameter indexes match those read in the Prepararsentencia helpers; a
                    // missing parameter ends in the catch blocks.
                    CodNomina = (oPeticionReporte.ResultadoParametro(0)).ToString();
                    CodCentroCosto = (oPeticionReporte.ResultadoParametro(3)).ToString();
                    Esquema = (oPeticionReporte.ResultadoParametro(4)).ToString();
                    DataColumn[] keyColumn = new DataColumn[1];

                    using (dcPivote = Motor.CrearCommand(cnBD))
                    {
                        cnBD.Open();
                        PrepararSentenciaPivote(dcPivote, CodNomina, CodCentroCosto);
                        dr = Motor.EjecutarReader(dcPivote);
                        dtPivote = Pivote(dr);
                        cnBD.Close();
                    }

                    // Keys the pivot by NumVinculacion so each main row can find its concept
                    // values with Rows.Find.
                    keyColumn[0] = dtPivote.Columns[0];
                    dtPivote.PrimaryKey = keyColumn;

                    using (dcSel = Motor.CrearCommand(cnBD))
                    {
                        PrepararSentenciaPrincipal(dcSel, CodNomina, CodCentroCosto, Esquema);
                        // Loaded once and reused for every employee; the three tables are passed
                        // to ConstruirDetalleConTotales in this order.
                        dt2 = this.PrepararSentenciaDias(CodNomina);
                        dt3 = this.PrepararSentenciaPorc1(CodNomina);
                        dt4= this.PrepararSentenciaPorc2(CodNomina);
                        using (dcSelFondo = Motor.CrearCommand(cnBD2))
                        {
                            cnBD.Open();
                            PrepararSentenciaFondoTipo(dcSelFondo);
                            oHR.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);
                            
                            StringBuilder cad = new StringBuilder();

                            // Fund columns are produced only if every comma-separated entry is
                            // numeric; the same flag controls both the header and the per-row fund
                            // part.
                            fondosValidos = true;
                            string CodFondoTipo = oPeticionReporte.Params.Count > 2 ? (oPeticionReporte.ResultadoParametro(2)).ToString() : "";
                            string[] sCodFondoTipo = CodFondoTipo.Split(new char[] { ',' });
                            for (int i = 0; i < sCodFondoTipo.Length; i++)
                            {
                                if (!Validar.EsNumero(sCodFondoTipo[i].ToString()))
                                {
                                    fondosValidos = false;
                                    break;
                                }
                            }
                            string Encabezado = "";
                            String sCompMultiplesGrad = "";
                            sCompMultiplesGrad = String.Empty;
                        
                            // These three labels match the grade, acting-position and acting-grade
                            // values written per row.
                            sCompMultiplesGrad = "\tGrado\tCargoEncargo\tGradoEncargo";
                            

                            // When configuration 6377 reads "S", the header and each row get
                            // leading CodNomina and Fecha columns; the check below in the row loop
                            // must stay identical.
                            if (Motor.LeerConfiguracion(6377,"N") == "S")
                            {
                                Encabezado = "CodNomina\tFecha\tNumDocumento\tCodEmpleado\tNumVinculacion\tEmpleado\tCodCentroCosto\tCentroCosto\tCodCargoEmpresa\tCargoEmpresa"+sCompMultiplesGrad+"\tEsquema\t" +
                                    ConstruirEncabezado(dtPivote, fondosValidos);
                            }
                            else
                            {
                                Encabezado = "NumDocumento\tCodEmpleado\tNumVinculacion\tEmpleado\tCodCentroCosto\tCentroCosto\tCodCargoEmpresa\tCargoEmpresa"+sCompMultiplesGrad+"\tEsquema\t" +
                                    ConstruirEncabezado(dtPivote, fondosValidos);
                            }

                            // The header is written before any row, through the same
                            // special-character replacement as the detail lines.
                            cad.Append(Encabezado);
                            if(bCterEspeciales) cad = oHR.ReemplazarCaracteresEspeciales(cad);
                            oHR.EscribirLinea(cad,true, false, 0);

                            int j = 0;
                            // ConstruirEncabezado has already run, so the fund-type header query
                            // is done before this reader is opened.
                            _drSel = Motor.EjecutarReader(dcSel);
                            while (_drSel.Read())
                            {
                                j++;
                                cad.Clear();
                                String sCompMultiplesGrad2 = String.Empty;
                                // Writes grade, acting position and acting grade, each followed by
                                // a tab, as three fields.
                                sCompMultiplesGrad2 = _drSel["Grado"].ToString() == null ? "\t" : _drSel["Grado"].ToString() + "\t" + _drSel["CargoEncargo"].ToString() + "\t" + _drSel["GradoEncargo"].ToString() + "\t";
                                if (Motor.LeerConfiguracion(6377, "N") == "S")
                                {
                                    cad.Append(_drSel["CodNomina"].ToString()
                                                            + "\t" + DateTime.Parse(_drSel["FechaFin"].ToString()).ToString("yyyy-MM-dd")
                                                            + "\t" + _drSel["NumDocumento"].ToString()
                                                            + "\t" + _drSel["CodEmpleado"].ToString()
                                                            + "\t" + _drSel["NumVinculacion"].ToString()
                                                            + "\t" + _drSel["Empleado"].ToString()
                                                            + "\t" + _drSel["CodCentroCosto"].ToString()
                                                            + "\t" + _drSel["CentroCosto"].ToString()
                                                            + "\t" + _drSel["CodCargoEmpresa"].ToString()
                                                            + "\t" + _drSel["CargoEmpresa"].ToString()
                                                            +"\t"+sCompMultiplesGrad2
                                                            + _drSel["Esquema"].ToString()
                                                            + "\t");
                                }
                                else
                                {
                                    cad.Append(_drSel["NumDocumento"].ToString()
                                                            + "\t" + _drSel["CodEmpleado"].ToString()
                                                            + "\t" + _drSel["NumVinculacion"].ToString()
                                                            + "\t" + _drSel["Empleado"].ToString()
                                                            + "\t" + _drSel["CodCentroCosto"].ToString()
                                                            + "\t" + _drSel["CentroCosto"].ToString()
                                                            + "\t" + _drSel["CodCargoEmpresa"].ToString()
                                                            + "\t" + _drSel["CargoEmpresa"].ToString()
                                                            + "\t" + sCompMultiplesGrad2
                                                            + _drSel["Esquema"].ToString()
                                                            + "\t");
                                }

                                // The (decimal) and (DateTime) casts require the provider to
                                // return these columns with those types.
                                if (fondosValidos)
                                {
                                    cad.Append(ConstruirDetalleFondos(dcSelFondo, (decimal)_drSel["CodEmpleado"], (DateTime)_drSel["FechaFin"]));
                                }

                                System.Data.DataRow dr2 = dtPivote.Rows.Find(_drSel["NumVinculacion"]);

                                // Rows without any liquidated concept in the pivot get no concept
                                // columns, so their line is shorter than the header.
                                if (dr2 != null)
                                    cad.Append(ConstruirDetalleConTotales(dtPivote, dr2, Encabezado, CodNomina, _drSel["NumVinculacion"].ToString(), dt2, dt3, dt4));

                                oHR.GenerarNodoGuia(_drSel);

                                if (bCterEspeciales) cad = oHR.ReemplazarCaracteresEspeciales(cad);

                                oHR.EscribirLinea(cad, true, false, 0);

                                // Progress message with the count of lines written so far.
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Gestionando Usuarios" + j.ToString());
                            }

                            // Status steps in order: the file is closed, then stored with
                            // InsertarArchivoPlano, and only then is the request marked finished.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                            oHR.TerminarGeneracionArchivo();
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                            oHR.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt");
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                        }


                    }

                }         
                catch (ApplicationException Ex)
                {
                    // Both handlers record the error text from EventoCatch on the request so a
                    // failed run is visible in its status.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, sModulo, sEspacioNombres + "." + sNombreClase));
                }
                catch (Exception Ex)
                {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, sModulo, sEspacioNombres + "." + sNombreClase));
                }

                finally
                {
                    // Closes whatever connections the fields refer to at this point; the using
                    // blocks dispose the connections they created.
                    if (cnBD.State == ConnectionState.Open) cnBD.Close();
                    if (cnBD2.State == ConnectionState.Open) cnBD2.Close();
                }
                }
            }
        }


        #region Miembros de IArchivosPLanos

        /// <summary>
        /// Must be called before Ejecutar: it sets the request data, output flags, the status
        /// helper and the parameters that every query builder reads.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            // Deserializes the request parameters; Ejecutar and the query builders read them by
            // index through ResultadoParametro.
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);

        }
        #endregion
    }
}
