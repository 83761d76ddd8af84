/*
 * Defines a typed DataSet with one table, named Contrato, holding nineteen contract columns: five
 * decimals, three DateTimes and eleven strings. Construction runs from the DataSet down: the
 * DataSet creates the table, and the table's constructor creates and adds each column in a fixed
 * order and keeps a field for it. The table's NewRowFromBuilder override makes the rows it creates
 * ContratoRow objects, which cache their table and reach cells through those column fields.
 * Getters cast without handling nulls; eleven columns have an Is...Null helper to call first, and
 * for the other eight callers must use DataRow.IsNull.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado ContratoDs en su forma mas simple: tablas, columnas y filas tipadas (tabla Contrato que ContratoBD carga de Contrato_TPP).
    /// </summary>
    [Serializable]
    public partial class ContratoDs : DataSet
    {
        /// <summary>
        /// The same instance the constructor adds to Tables, so the Contrato property and
        /// Tables["Contrato"] always return one object.
        /// </summary>
        private ContratoDataTable tablaContrato;

        public ContratoDs()
        {
            // DataSetName is used as the root element name when the DataSet is written as XML.
            this.DataSetName = "ContratoDs";
            this.tablaContrato = new ContratoDataTable();
            // Registering the table lets DataSet-wide calls such as GetChanges, AcceptChanges and
            // WriteXml include its rows.
            this.Tables.Add(this.tablaContrato);
        }

        public ContratoDataTable Contrato
        {
            get { return this.tablaContrato; }
        }

        [Serializable]
        public partial class ContratoDataTable : TypedTableBase<ContratoRow>
        {
            /// <summary>
            /// Each field is assigned once in the constructor and returned by its ...Column
            /// property. ContratoRow reads and writes cells through these column objects rather
            /// than by column name.
            /// </summary>
            private DataColumn columnaNUMVINCULACION;
            private DataColumn columnaCODCONTRATOTIPO;
            private DataColumn columnaNUMCONTRATO;
            private DataColumn columnaNUMCDP;
            private DataColumn columnaFECHACDP;
            private DataColumn columnaVALORTOTAL;
            private DataColumn columnaCODUNIDADPRESUPUESTAL;
            private DataColumn columnaCODFUENTEPRESUPUESTAL;
            private DataColumn columnaCODCUENTAPRESUPUESTAL;
            private DataColumn columnaOBS;
            private DataColumn columnaOBJETOCONTRATO;
            private DataColumn columnaOBLIGACIONESCONTRATO;
            private DataColumn columnaREGIMENEMPLEADO;
            private DataColumn columnaNUMREGISTROPRESUPUESTAL;
            private DataColumn columnaFECHAREGISTROPRESUPUESTAL;
            private DataColumn columnaFECHAAPROBACIONPOLIZA;
            private DataColumn columnaNUMPOLIZA;
            private DataColumn columnaCODENTIDADASEGURADORA;
            private DataColumn columnaVALORCUOTA;

            public ContratoDataTable()
            {
                // "Contrato" is the key under which Tables stores this table. A DataAdapter fill
                // into this DataSet must target that name to land in the typed table; a fill that
                // names a different table adds a separate untyped table instead.
                this.TableName = "Contrato";
                // Columns are added in a fixed order, so ordinals run from 0 for NUMVINCULACION to
                // 18 for VALORCUOTA. No key or unique constraint is declared, so duplicate
                // NUMVINCULACION or NUMCONTRATO values are accepted, and every column allows
                // DBNull.
                this.columnaNUMVINCULACION = new DataColumn("NUMVINCULACION", typeof(decimal));
                this.Columns.Add(this.columnaNUMVINCULACION);
                this.columnaCODCONTRATOTIPO = new DataColumn("CODCONTRATOTIPO", typeof(decimal));
                this.Columns.Add(this.columnaCODCONTRATOTIPO);
                this.columnaNUMCONTRATO = new DataColumn("NUMCONTRATO", typeof(string));
                this.Columns.Add(this.columnaNUMCONTRATO);
                this.columnaNUMCDP = new DataColumn("NUMCDP", typeof(decimal));
                this.Columns.Add(this.columnaNUMCDP);
                // The DateTime columns store the full date and time, so a value read from the
                // source keeps its time part. A DBNull date makes the matching getter throw.
                this.columnaFECHACDP = new DataColumn("FECHACDP", typeof(DateTime));
                this.Columns.Add(this.columnaFECHACDP);
                // Values stored in a decimal column are converted on assignment; for example, a
                // double 1500.5 is stored as 1500.5m. A value that cannot be converted throws an
                // ArgumentException.
                this.columnaVALORTOTAL = new DataColumn("VALORTOTAL", typeof(decimal));
                this.Columns.Add(this.columnaVALORTOTAL);
                // The budget codes, the policy number and the insurer code are typed as strings,
                // so numeric-looking codes keep leading zeros and are compared as text: "010" and
                // "10" are different values.
                this.columnaCODUNIDADPRESUPUESTAL = new DataColumn("CODUNIDADPRESUPUESTAL", typeof(string));
                this.Columns.Add(this.columnaCODUNIDADPRESUPUESTAL);
                this.columnaCODFUENTEPRESUPUESTAL = new DataColumn("CODFUENTEPRESUPUESTAL", typeof(string));
                this.Columns.Add(this.columnaCODFUENTEPRESUPUESTAL);
                this.columnaCODCUENTAPRESUPUESTAL = new DataColumn("CODCUENTAPRESUPUESTAL", typeof(string));
                this.Columns.Add(this.columnaCODCUENTAPRESUPUESTAL);
                this.columnaOBS = new DataColumn("OBS", typeof(string));
                this.Columns.Add(this.columnaOBS);
                this.columnaOBJETOCONTRATO = new DataColumn("OBJETOCONTRATO", typeof(string));
                this.Columns.Add(this.columnaOBJETOCONTRATO);
                this.columnaOBLIGACIONESCONTRATO = new DataColumn("OBLIGACIONESCONTRATO", typeof(string));
                this.Columns.Add(this.columnaOBLIGACIONESCONTRATO);
                this.columnaREGIMENEMPLEADO = new DataColumn("REGIMENEMPLEADO", typeof(string));
                this.Columns.Add(this.columnaREGIMENEMPLEADO);
                this.columnaNUMREGISTROPRESUPUESTAL = new DataColumn("NUMREGISTROPRESUPUESTAL", typeof(string));
                this.Columns.Add(this.columnaNUMREGISTROPRESUPUESTAL);
                this.columnaFECHAREGISTROPRESUPUESTAL = new DataColumn("FECHAREGISTROPRESUPUESTAL", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAREGISTROPRESUPUESTAL);
                this.columnaFECHAAPROBACIONPOLIZA = new DataColumn("FECHAAPROBACIONPOLIZA", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAAPROBACIONPOLIZA);
                this.columnaNUMPOLIZA = new DataColumn("NUMPOLIZA", typeof(string));
                this.Columns.Add(this.columnaNUMPOLIZA);
                this.columnaCODENTIDADASEGURADORA = new DataColumn("CODENTIDADASEGURADORA", typeof(string));
                this.Columns.Add(this.columnaCODENTIDADASEGURADORA);
                this.columnaVALORCUOTA = new DataColumn("VALORCUOTA", typeof(decimal));
                this.Columns.Add(this.columnaVALORCUOTA);
            }

            /// <summary>
            /// This constructor only passes info and context to the base constructor; it does not
            /// run the column setup done by the parameterless constructor.
            /// </summary>
            protected ContratoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn NUMVINCULACIONColumn
            {
                get { return this.columnaNUMVINCULACION; }
            }

            public DataColumn CODCONTRATOTIPOColumn
            {
                get { return this.columnaCODCONTRATOTIPO; }
            }

            public DataColumn NUMCONTRATOColumn
            {
                get { return this.columnaNUMCONTRATO; }
            }

            public DataColumn NUMCDPColumn
            {
                get { return this.columnaNUMCDP; }
            }

            public DataColumn FECHACDPColumn
            {
                get { return this.columnaFECHACDP; }
            }

            public DataColumn VALORTOTALColumn
            {
                get { return this.columnaVALORTOTAL; }
            }

            public DataColumn CODUNIDADPRESUPUESTALColumn
            {
                get { return this.columnaCODUNIDADPRESUPUESTAL; }
            }

            public DataColumn CODFUENTEPRESUPUESTALColumn
            {
                get { return this.columnaCODFUENTEPRESUPUESTAL; }
            }

            public DataColumn CODCUENTAPRESUPUESTALColumn
            {
                get { return this.columnaCODCUENTAPRESUPUESTAL; }
            }

            public DataColumn OBSColumn
            {
                get { return this.columnaOBS; }
            }

            public DataColumn OBJETOCONTRATOColumn
            {
                get { return this.columnaOBJETOCONTRATO; }
            }

            public DataColumn OBLIGACIONESCONTRATOColumn
            {
                get { return this.columnaOBLIGACIONESCONTRATO; }
            }

            public DataColumn REGIMENEMPLEADOColumn
            {
                get { return this.columnaREGIMENEMPLEADO; }
            }

            public DataColumn NUMREGISTROPRESUPUESTALColumn
            {
                get { return this.columnaNUMREGISTROPRESUPUESTAL; }
            }

            public DataColumn FECHAREGISTROPRESUPUESTALColumn
            {
                get { return this.columnaFECHAREGISTROPRESUPUESTAL; }
            }

            public DataColumn FECHAAPROBACIONPOLIZAColumn
            {
                get { return this.columnaFECHAAPROBACIONPOLIZA; }
            }

            public DataColumn NUMPOLIZAColumn
            {
                get { return this.columnaNUMPOLIZA; }
            }

            public DataColumn CODENTIDADASEGURADORAColumn
            {
                get { return this.columnaCODENTIDADASEGURADORA; }
            }

            public DataColumn VALORCUOTAColumn
            {
                get { return this.columnaVALORCUOTA; }
            }

            public int Count
            {
                // Rows.Count includes rows marked Deleted until AcceptChanges removes them, so two
                // rows with one deleted still give a Count of 2.
                get { return this.Rows.Count; }
            }

            public ContratoRow this[int index]
            {
                // The index is a position in Rows, from 0 to Count-1; out of range, the collection
                // throws IndexOutOfRangeException. The cast holds because rows are built by
                // NewRowFromBuilder.
                get { return (ContratoRow)this.Rows[index]; }
            }

            public ContratoRow NewContratoRow()
            {
                // The new row is detached and every cell is DBNull, so reading NumContrato or any
                // other getter before assigning a value throws. The row has to be passed to
                // AddContratoRow to become part of the table.
                return (ContratoRow)this.NewRow();
            }

            public void AddContratoRow(ContratoRow row)
            {
                // Rows.Add throws ArgumentException if the row is already in this or another
                // table. Otherwise the row's state becomes Added and row-change events are raised.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy create the new table through CreateInstance, so a clone or copy
                // stays a ContratoDataTable.
                return new ContratoDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // DataTable calls this for each row it creates, including rows loaded by Fill,
                // Load or ImportRow, so each row in Rows is a ContratoRow.
                return new ContratoRow(builder);
            }

            protected override Type GetRowType()
            {
                // Tells DataTable the element type for the row arrays it builds, so, for example,
                // the array returned by Select can be cast to ContratoRow[].
                return typeof(ContratoRow);
            }
        }

        public partial class ContratoRow : DataRow
        {
            /// <summary>
            /// Cached in the constructor so that each accessor reaches the column objects without
            /// casting Table again.
            /// </summary>
            private ContratoDataTable tabla;

            internal ContratoRow(DataRowBuilder rb) : base(rb)
            {
                // The cast holds for rows created through ContratoDataTable.NewRowFromBuilder,
                // whose Table is already set when the base constructor returns.
                this.tabla = (ContratoDataTable)this.Table;
            }

            /// <summary>
            /// Unlike the other properties, this one keeps the all-caps column name, so callers
            /// must use NUMVINCULACION exactly.
            /// </summary>
            public decimal NUMVINCULACION
            {
                // Unboxing throws InvalidCastException on DBNull, and this class has no Is...Null
                // helper for this column. Callers check row.IsNull(table.NUMVINCULACIONColumn)
                // first.
                get { return (decimal)this[this.tabla.NUMVINCULACIONColumn]; }
                set { this[this.tabla.NUMVINCULACIONColumn] = value; }
            }

            public decimal CodContratoTipo
            {
                get { return (decimal)this[this.tabla.CODCONTRATOTIPOColumn]; }
                set { this[this.tabla.CODCONTRATOTIPOColumn] = value; }
            }

            public string NumContrato
            {
                // A string getter also throws on DBNull, because DBNull cannot be cast to string;
                // NumContrato has no helper here, so a null contract number must be checked with
                // IsNull on NUMCONTRATOColumn.
                get { return (string)this[this.tabla.NUMCONTRATOColumn]; }
                set { this[this.tabla.NUMCONTRATOColumn] = value; }
            }

            public decimal NumCDP
            {
                get { return (decimal)this[this.tabla.NUMCDPColumn]; }
                set { this[this.tabla.NUMCDPColumn] = value; }
            }

            public DateTime FechaCDP
            {
                // A contract whose CDP date is null makes this unboxing throw; call IsFechaCDPNull
                // before reading the date.
                get { return (DateTime)this[this.tabla.FECHACDPColumn]; }
                set { this[this.tabla.FECHACDPColumn] = value; }
            }

            public decimal ValorTotal
            {
                // ValorTotal has no Is...Null helper, so a null total must be checked through
                // IsNull on VALORTOTALColumn before this cast.
                get { return (decimal)this[this.tabla.VALORTOTALColumn]; }
                set { this[this.tabla.VALORTOTALColumn] = value; }
            }

            public string CodUnidadPresupuestal
            {
                // CodUnidadPresupuestal, CodFuentePresupuestal, CodCuentaPresupuestal and
                // RegimenEmpleado have no Is...Null helpers in this class, so reading any of them
                // when its cell is DBNull throws.
                get { return (string)this[this.tabla.CODUNIDADPRESUPUESTALColumn]; }
                set { this[this.tabla.CODUNIDADPRESUPUESTALColumn] = value; }
            }

            public string CodFuentePresupuestal
            {
                get { return (string)this[this.tabla.CODFUENTEPRESUPUESTALColumn]; }
                set { this[this.tabla.CODFUENTEPRESUPUESTALColumn] = value; }
            }

            public string CodCuentaPresupuestal
            {
                get { return (string)this[this.tabla.CODCUENTAPRESUPUESTALColumn]; }
                set { this[this.tabla.CODCUENTAPRESUPUESTALColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.OBSColumn]; }
                // Setters store the value and change an Unchanged row to Modified; on a deleted
                // row they throw DeletedRowInaccessibleException.
                set { this[this.tabla.OBSColumn] = value; }
            }

            public string ObjetoContrato
            {
                get { return (string)this[this.tabla.OBJETOCONTRATOColumn]; }
                set { this[this.tabla.OBJETOCONTRATOColumn] = value; }
            }

            public string ObligacionesContrato
            {
                get { return (string)this[this.tabla.OBLIGACIONESCONTRATOColumn]; }
                set { this[this.tabla.OBLIGACIONESCONTRATOColumn] = value; }
            }

            public string RegimenEmpleado
            {
                get { return (string)this[this.tabla.REGIMENEMPLEADOColumn]; }
                set { this[this.tabla.REGIMENEMPLEADOColumn] = value; }
            }

            public string NumRegistroPresupuestal
            {
                get { return (string)this[this.tabla.NUMREGISTROPRESUPUESTALColumn]; }
                set { this[this.tabla.NUMREGISTROPRESUPUESTALColumn] = value; }
            }

            public DateTime FechaRegistroPresupuestal
            {
                get { return (DateTime)this[this.tabla.FECHAREGISTROPRESUPUESTALColumn]; }
                set { this[this.tabla.FECHAREGISTROPRESUPUESTALColumn] = value; }
            }

            public DateTime FechaAprobacionPoliza
            {
                get { return (DateTime)this[this.tabla.FECHAAPROBACIONPOLIZAColumn]; }
                set { this[this.tabla.FECHAAPROBACIONPOLIZAColumn] = value; }
            }

            public string NumPoliza
            {
                get { return (string)this[this.tabla.NUMPOLIZAColumn]; }
                set { this[this.tabla.NUMPOLIZAColumn] = value; }
            }

            public string CodEntidadAseguradora
            {
                get { return (string)this[this.tabla.CODENTIDADASEGURADORAColumn]; }
                set { this[this.tabla.CODENTIDADASEGURADORAColumn] = value; }
            }

            public decimal ValorCuota
            {
                // A null installment value makes this cast throw; IsValorCuotaNull is the guard to
                // call first.
                get { return (decimal)this[this.tabla.VALORCUOTAColumn]; }
                set { this[this.tabla.VALORCUOTAColumn] = value; }
            }

            public bool IsCodEntidadAseguradoraNull()
            {
                // Each Is...Null helper tests the stored cell for DBNull without casting it, so it
                // can be called safely on a fresh row or a row loaded with missing values.
                return this.IsNull(this.tabla.CODENTIDADASEGURADORAColumn);
            }

            public bool IsFechaAprobacionPolizaNull()
            {
                return this.IsNull(this.tabla.FECHAAPROBACIONPOLIZAColumn);
            }

            public bool IsFechaCDPNull()
            {
                return this.IsNull(this.tabla.FECHACDPColumn);
            }

            public bool IsFechaRegistroPresupuestalNull()
            {
                return this.IsNull(this.tabla.FECHAREGISTROPRESUPUESTALColumn);
            }

            public bool IsNumCDPNull()
            {
                return this.IsNull(this.tabla.NUMCDPColumn);
            }

            public bool IsNumPolizaNull()
            {
                return this.IsNull(this.tabla.NUMPOLIZAColumn);
            }

            public bool IsNumRegistroPresupuestalNull()
            {
                return this.IsNull(this.tabla.NUMREGISTROPRESUPUESTALColumn);
            }

            public bool IsObjetoContratoNull()
            {
                return this.IsNull(this.tabla.OBJETOCONTRATOColumn);
            }

            public bool IsObligacionesContratoNull()
            {
                return this.IsNull(this.tabla.OBLIGACIONESCONTRATOColumn);
            }

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.OBSColumn);
            }

            public bool IsValorCuotaNull()
            {
                return this.IsNull(this.tabla.VALORCUOTAColumn);
            }
        }
    }
}
