/*
 * Holds two tables of records in memory as a typed DataSet: PETICIONPAGO_TH with twenty-eight
 * columns and PASARELAPAGO_TH with ten. The DataSet constructor creates and registers both. Both
 * tables have a CODIGOSERVICIO column, but no relation or constraint joins them, so matching rows
 * across the tables is left to callers. A row is added either through NewXRow, the property
 * setters and AddXRow, or through one AddXRow overload that takes every column value and fills the
 * row through ItemArray in column order. For many columns of PETICIONPAGO_TH, paired IsXNull and
 * SetXNull methods test for DBNull or store it.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado PasarelaPagoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class PasarelaPagoDs : DataSet
    {
        /// <summary>
        /// Both tables are created in the constructor; PETICIONPAGO_TH is added first, so it is
        /// Tables[0] and PASARELAPAGO_TH is Tables[1].
        /// </summary>
        private PETICIONPAGO_THDataTable tablaPETICIONPAGO_TH;
        private PASARELAPAGO_THDataTable tablaPASARELAPAGO_TH;

        public PasarelaPagoDs()
        {
            this.DataSetName = "PasarelaPagoDs";
            this.tablaPETICIONPAGO_TH = new PETICIONPAGO_THDataTable();
            this.Tables.Add(this.tablaPETICIONPAGO_TH);
            this.tablaPASARELAPAGO_TH = new PASARELAPAGO_THDataTable();
            this.Tables.Add(this.tablaPASARELAPAGO_TH);
        }

        public PETICIONPAGO_THDataTable PETICIONPAGO_TH
        {
            get { return this.tablaPETICIONPAGO_TH; }
        }

        public PASARELAPAGO_THDataTable PASARELAPAGO_TH
        {
            get { return this.tablaPASARELAPAGO_TH; }
        }

        [Serializable]
        public partial class PETICIONPAGO_THDataTable : TypedTableBase<PETICIONPAGO_THRow>
        {
            /// <summary>
            /// The constructor fills one field per column, and the row class reaches each field
            /// through the matching Column property.
            /// </summary>
            private DataColumn columnaCODPETICIONPAGO;
            private DataColumn columnaCODPETICION;
            private DataColumn columnaTOTALCONIVA;
            private DataColumn columnaVALORIVA;
            private DataColumn columnaIDPAGO;
            private DataColumn columnaDESCRIPCIONPAGO;
            private DataColumn columnaEMAIL;
            private DataColumn columnaCLIENTETIPODOC;
            private DataColumn columnaCLIENTENUMERODOC;
            private DataColumn columnaCLIENTENOMBRE;
            private DataColumn columnaCLIENTEAPELLIDO;
            private DataColumn columnaCLIENTEINFO1;
            private DataColumn columnaCLIENTEINFO2;
            private DataColumn columnaCLIENTEINFO3;
            private DataColumn columnaCODIGOSERVICIO;
            private DataColumn columnaMULTICREDITOLISTA;
            private DataColumn columnaMULTICREDITONITS;
            private DataColumn columnaVALORESCONIVALISTA;
            private DataColumn columnaVALORESIVALISTA;
            private DataColumn columnaTOTALCODIGOSSERV;
            private DataColumn columnaESTADO;
            private DataColumn columnaTRANSACCION;
            private DataColumn columnaESTADOERROR;
            private DataColumn columnaESTADODETALLE;
            private DataColumn columnaESTADORESPUESTA;
            private DataColumn columnaCONTADORDESCARGAS;
            private DataColumn columnaFECHACREACION;
            private DataColumn columnaFECHAMODIFICACION;

            /// <summary>
            /// The order of these Columns.Add calls sets each column's index, and the all-values
            /// AddPETICIONPAGO_THRow relies on it: CODPETICIONPAGO is 0, EMAIL 6, CODIGOSERVICIO 14
            /// and FECHAMODIFICACION 27. Moving, adding or removing a column here without changing
            /// that method's array shifts every later value into the wrong column, or makes the
            /// assignment fail where a value cannot convert to the new column type.
            /// </summary>
            public PETICIONPAGO_THDataTable()
            {
                this.TableName = "PETICIONPAGO_TH";
                // CODPETICIONPAGO, CODPETICION and IDPAGO are decimal columns, so reading them
                // yields decimal rather than int or long.
                this.columnaCODPETICIONPAGO = new DataColumn("CODPETICIONPAGO", typeof(decimal));
                this.Columns.Add(this.columnaCODPETICIONPAGO);
                this.columnaCODPETICION = new DataColumn("CODPETICION", typeof(decimal));
                this.Columns.Add(this.columnaCODPETICION);
                // TOTALCONIVA and VALORIVA are stored as given; nothing in this table computes one
                // from the other or from PASARELAPAGO_TH.IVA.
                this.columnaTOTALCONIVA = new DataColumn("TOTALCONIVA", typeof(decimal));
                this.Columns.Add(this.columnaTOTALCONIVA);
                this.columnaVALORIVA = new DataColumn("VALORIVA", typeof(decimal));
                this.Columns.Add(this.columnaVALORIVA);
                this.columnaIDPAGO = new DataColumn("IDPAGO", typeof(decimal));
                this.Columns.Add(this.columnaIDPAGO);
                this.columnaDESCRIPCIONPAGO = new DataColumn("DESCRIPCIONPAGO", typeof(string));
                this.Columns.Add(this.columnaDESCRIPCIONPAGO);
                this.columnaEMAIL = new DataColumn("EMAIL", typeof(string));
                this.Columns.Add(this.columnaEMAIL);
                this.columnaCLIENTETIPODOC = new DataColumn("CLIENTETIPODOC", typeof(decimal));
                this.Columns.Add(this.columnaCLIENTETIPODOC);
                // Because CLIENTENUMERODOC is decimal, leading zeros are not kept: 00123 and 123
                // are the same stored value.
                this.columnaCLIENTENUMERODOC = new DataColumn("CLIENTENUMERODOC", typeof(decimal));
                this.Columns.Add(this.columnaCLIENTENUMERODOC);
                this.columnaCLIENTENOMBRE = new DataColumn("CLIENTENOMBRE", typeof(string));
                this.Columns.Add(this.columnaCLIENTENOMBRE);
                this.columnaCLIENTEAPELLIDO = new DataColumn("CLIENTEAPELLIDO", typeof(string));
                this.Columns.Add(this.columnaCLIENTEAPELLIDO);
                this.columnaCLIENTEINFO1 = new DataColumn("CLIENTEINFO1", typeof(string));
                this.Columns.Add(this.columnaCLIENTEINFO1);
                this.columnaCLIENTEINFO2 = new DataColumn("CLIENTEINFO2", typeof(string));
                this.Columns.Add(this.columnaCLIENTEINFO2);
                this.columnaCLIENTEINFO3 = new DataColumn("CLIENTEINFO3", typeof(string));
                this.Columns.Add(this.columnaCLIENTEINFO3);
                this.columnaCODIGOSERVICIO = new DataColumn("CODIGOSERVICIO", typeof(decimal));
                this.Columns.Add(this.columnaCODIGOSERVICIO);
                // These four list-named columns are plain strings, and the table neither parses
                // nor checks anything inside them.
                this.columnaMULTICREDITOLISTA = new DataColumn("MULTICREDITOLISTA", typeof(string));
                this.Columns.Add(this.columnaMULTICREDITOLISTA);
                this.columnaMULTICREDITONITS = new DataColumn("MULTICREDITONITS", typeof(string));
                this.Columns.Add(this.columnaMULTICREDITONITS);
                this.columnaVALORESCONIVALISTA = new DataColumn("VALORESCONIVALISTA", typeof(string));
                this.Columns.Add(this.columnaVALORESCONIVALISTA);
                this.columnaVALORESIVALISTA = new DataColumn("VALORESIVALISTA", typeof(string));
                this.Columns.Add(this.columnaVALORESIVALISTA);
                this.columnaTOTALCODIGOSSERV = new DataColumn("TOTALCODIGOSSERV", typeof(decimal));
                this.Columns.Add(this.columnaTOTALCODIGOSSERV);
                this.columnaESTADO = new DataColumn("ESTADO", typeof(string));
                this.Columns.Add(this.columnaESTADO);
                this.columnaTRANSACCION = new DataColumn("TRANSACCION", typeof(string));
                this.Columns.Add(this.columnaTRANSACCION);
                this.columnaESTADOERROR = new DataColumn("ESTADOERROR", typeof(decimal));
                this.Columns.Add(this.columnaESTADOERROR);
                this.columnaESTADODETALLE = new DataColumn("ESTADODETALLE", typeof(string));
                this.Columns.Add(this.columnaESTADODETALLE);
                this.columnaESTADORESPUESTA = new DataColumn("ESTADORESPUESTA", typeof(string));
                this.Columns.Add(this.columnaESTADORESPUESTA);
                this.columnaCONTADORDESCARGAS = new DataColumn("CONTADORDESCARGAS", typeof(decimal));
                this.Columns.Add(this.columnaCONTADORDESCARGAS);
                // Both dates are DateTime columns, and the table fills neither of them itself; the
                // caller supplies every value.
                this.columnaFECHACREACION = new DataColumn("FECHACREACION", typeof(DateTime));
                this.Columns.Add(this.columnaFECHACREACION);
                this.columnaFECHAMODIFICACION = new DataColumn("FECHAMODIFICACION", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAMODIFICACION);
            }

            protected PETICIONPAGO_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CODPETICIONPAGOColumn
            {
                get { return this.columnaCODPETICIONPAGO; }
            }

            public DataColumn CODPETICIONColumn
            {
                get { return this.columnaCODPETICION; }
            }

            public DataColumn TOTALCONIVAColumn
            {
                get { return this.columnaTOTALCONIVA; }
            }

            public DataColumn VALORIVAColumn
            {
                get { return this.columnaVALORIVA; }
            }

            public DataColumn IDPAGOColumn
            {
                get { return this.columnaIDPAGO; }
            }

            public DataColumn DESCRIPCIONPAGOColumn
            {
                get { return this.columnaDESCRIPCIONPAGO; }
            }

            public DataColumn EMAILColumn
            {
                get { return this.columnaEMAIL; }
            }

            public DataColumn CLIENTETIPODOCColumn
            {
                get { return this.columnaCLIENTETIPODOC; }
            }

            public DataColumn CLIENTENUMERODOCColumn
            {
                get { return this.columnaCLIENTENUMERODOC; }
            }

            public DataColumn CLIENTENOMBREColumn
            {
                get { return this.columnaCLIENTENOMBRE; }
            }

            public DataColumn CLIENTEAPELLIDOColumn
            {
                get { return this.columnaCLIENTEAPELLIDO; }
            }

            public DataColumn CLIENTEINFO1Column
            {
                get { return this.columnaCLIENTEINFO1; }
            }

            public DataColumn CLIENTEINFO2Column
            {
                get { return this.columnaCLIENTEINFO2; }
            }

            public DataColumn CLIENTEINFO3Column
            {
                get { return this.columnaCLIENTEINFO3; }
            }

            public DataColumn CODIGOSERVICIOColumn
            {
                get { return this.columnaCODIGOSERVICIO; }
            }

            public DataColumn MULTICREDITOLISTAColumn
            {
                get { return this.columnaMULTICREDITOLISTA; }
            }

            public DataColumn MULTICREDITONITSColumn
            {
                get { return this.columnaMULTICREDITONITS; }
            }

            public DataColumn VALORESCONIVALISTAColumn
            {
                get { return this.columnaVALORESCONIVALISTA; }
            }

            public DataColumn VALORESIVALISTAColumn
            {
                get { return this.columnaVALORESIVALISTA; }
            }

            public DataColumn TOTALCODIGOSSERVColumn
            {
                get { return this.columnaTOTALCODIGOSSERV; }
            }

            public DataColumn ESTADOColumn
            {
                get { return this.columnaESTADO; }
            }

            public DataColumn TRANSACCIONColumn
            {
                get { return this.columnaTRANSACCION; }
            }

            public DataColumn ESTADOERRORColumn
            {
                get { return this.columnaESTADOERROR; }
            }

            public DataColumn ESTADODETALLEColumn
            {
                get { return this.columnaESTADODETALLE; }
            }

            public DataColumn ESTADORESPUESTAColumn
            {
                get { return this.columnaESTADORESPUESTA; }
            }

            public DataColumn CONTADORDESCARGASColumn
            {
                get { return this.columnaCONTADORDESCARGAS; }
            }

            public DataColumn FECHACREACIONColumn
            {
                get { return this.columnaFECHACREACION; }
            }

            public DataColumn FECHAMODIFICACIONColumn
            {
                get { return this.columnaFECHAMODIFICACION; }
            }

            /// <summary>
            /// Counts the rows in the collection, whatever their state.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at that position; an index outside 0 to Count - 1 throws
            /// IndexOutOfRangeException.
            /// </summary>
            public PETICIONPAGO_THRow this[int index]
            {
                get { return (PETICIONPAGO_THRow)this.Rows[index]; }
            }

            /// <summary>
            /// All twenty-eight cells of the new detached row start as DBNull. Columns with no
            /// IsXNull helper in this row, such as CODPETICIONPAGO, ESTADO and FECHACREACION, must
            /// be set before their getters are read.
            /// </summary>
            public PETICIONPAGO_THRow NewPETICIONPAGO_THRow()
            {
                return (PETICIONPAGO_THRow)this.NewRow();
            }

            /// <summary>
            /// Adds a row the caller has already filled; a row already in a table makes Rows.Add
            /// throw ArgumentException.
            /// </summary>
            public void AddPETICIONPAGO_THRow(PETICIONPAGO_THRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Fills a new row through ItemArray, which assigns array element i to column i, then
            /// attaches the row and returns it. The parameters must therefore follow the
            /// constructor's column order. Example: the seventh argument, EMAIL, lands at index 6,
            /// which is the EMAIL column. The decimal and DateTime parameters cannot carry DBNull,
            /// so those cells always get a value here. To leave one of them DBNull, build the row
            /// with NewPETICIONPAGO_THRow and set columns one by one, or call the matching SetXNull
            /// afterwards.
            /// </summary>
            public PETICIONPAGO_THRow AddPETICIONPAGO_THRow(decimal CODPETICIONPAGO, decimal CODPETICION, decimal TOTALCONIVA, decimal VALORIVA,
                decimal IDPAGO, string DESCRIPCIONPAGO, string EMAIL, decimal CLIENTETIPODOC, decimal CLIENTENUMERODOC, string CLIENTENOMBRE,
                string CLIENTEAPELLIDO, string CLIENTEINFO1, string CLIENTEINFO2, string CLIENTEINFO3, decimal CODIGOSERVICIO,
                string MULTICREDITOLISTA, string MULTICREDITONITS, string VALORESCONIVALISTA, string VALORESIVALISTA, decimal TOTALCODIGOSSERV,
                string ESTADO, string TRANSACCION, decimal ESTADOERROR, string ESTADODETALLE, string ESTADORESPUESTA, decimal CONTADORDESCARGAS,
                DateTime FECHACREACION, DateTime FECHAMODIFICACION)
            {
                // The row is still detached here, so if the ItemArray assignment throws, nothing
                // has been added to the table.
                PETICIONPAGO_THRow row = this.NewPETICIONPAGO_THRow();
                // The array has exactly twenty-eight elements, one for each column; a longer array
                // makes ItemArray throw. A null string element means no value was given, so that
                // column keeps its default, which is DBNull for these columns.
                row.ItemArray = new object[] { CODPETICIONPAGO, CODPETICION, TOTALCONIVA, VALORIVA, IDPAGO, DESCRIPCIONPAGO, EMAIL,
                    CLIENTETIPODOC, CLIENTENUMERODOC, CLIENTENOMBRE, CLIENTEAPELLIDO, CLIENTEINFO1, CLIENTEINFO2, CLIENTEINFO3, CODIGOSERVICIO,
                    MULTICREDITOLISTA, MULTICREDITONITS, VALORESCONIVALISTA, VALORESIVALISTA, TOTALCODIGOSSERV, ESTADO, TRANSACCION,
                    ESTADOERROR, ESTADODETALLE, ESTADORESPUESTA, CONTADORDESCARGAS, FECHACREACION, FECHAMODIFICACION };
                // Rows.Add puts the row at the end, so right after this call it is this[Count -
                // 1].
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Lets the base class create another PETICIONPAGO_THDataTable when it copies or clones
            /// this table.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new PETICIONPAGO_THDataTable();
            }

            /// <summary>
            /// Called by the base NewRow, so every row of this table is a PETICIONPAGO_THRow and
            /// the casts above hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PETICIONPAGO_THRow(builder);
            }

            /// <summary>
            /// Tells the base DataTable which row class this table uses.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(PETICIONPAGO_THRow);
            }
        }

        public partial class PETICIONPAGO_THRow : DataRow
        {
            private PETICIONPAGO_THDataTable tabla;

            /// <summary>
            /// The builder has already attached the row to its table, so this cast matches the
            /// table that created the row; the cached reference serves every accessor below.
            /// </summary>
            internal PETICIONPAGO_THRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (PETICIONPAGO_THDataTable)this.Table;
            }

            public decimal CODPETICIONPAGO
            {
                // The unbox to decimal throws InvalidCastException while the cell is DBNull, as it
                // is on a row just returned by NewPETICIONPAGO_THRow.
                get { return (decimal)this[this.tabla.CODPETICIONPAGOColumn]; }
                set { this[this.tabla.CODPETICIONPAGOColumn] = value; }
            }

            public decimal CODPETICION
            {
                get { return (decimal)this[this.tabla.CODPETICIONColumn]; }
                set { this[this.tabla.CODPETICIONColumn] = value; }
            }

            public decimal TOTALCONIVA
            {
                get { return (decimal)this[this.tabla.TOTALCONIVAColumn]; }
                set { this[this.tabla.TOTALCONIVAColumn] = value; }
            }

            public decimal VALORIVA
            {
                get { return (decimal)this[this.tabla.VALORIVAColumn]; }
                set { this[this.tabla.VALORIVAColumn] = value; }
            }

            public decimal IDPAGO
            {
                get { return (decimal)this[this.tabla.IDPAGOColumn]; }
                set { this[this.tabla.IDPAGOColumn] = value; }
            }

            public string DESCRIPCIONPAGO
            {
                // Reading a DBNull DESCRIPCIONPAGO throws, and this column has no IsNull helper in
                // this row.
                get { return (string)this[this.tabla.DESCRIPCIONPAGOColumn]; }
                set { this[this.tabla.DESCRIPCIONPAGOColumn] = value; }
            }

            public string EMAIL
            {
                get { return (string)this[this.tabla.EMAILColumn]; }
                set { this[this.tabla.EMAILColumn] = value; }
            }

            /// <summary>
            /// Test this before reading EMAIL, because the getter casts the cell and throws on
            /// DBNull. Each Is...Null method below works the same way for its own column.
            /// </summary>
            public bool IsEMAILNull()
            {
                return this.IsNull(this.tabla.EMAILColumn);
            }

            public void SetEMAILNull()
            {
                // Stores DBNull.Value, the value Convert.DBNull holds, rather than null.
                // Afterwards IsEMAILNull returns true and the EMAIL getter throws until a new
                // value is set. The Set...Null methods below behave the same way.
                this[this.tabla.EMAILColumn] = Convert.DBNull;
            }

            /// <summary>
            /// This is a decimal cell and the property cannot take null, so no value can only be
            /// expressed as DBNull, set with SetCLIENTETIPODOCNull and tested with
            /// IsCLIENTETIPODOCNull.
            /// </summary>
            public decimal CLIENTETIPODOC
            {
                get { return (decimal)this[this.tabla.CLIENTETIPODOCColumn]; }
                set { this[this.tabla.CLIENTETIPODOCColumn] = value; }
            }

            public bool IsCLIENTETIPODOCNull()
            {
                return this.IsNull(this.tabla.CLIENTETIPODOCColumn);
            }

            public void SetCLIENTETIPODOCNull()
            {
                this[this.tabla.CLIENTETIPODOCColumn] = Convert.DBNull;
            }

            public decimal CLIENTENUMERODOC
            {
                get { return (decimal)this[this.tabla.CLIENTENUMERODOCColumn]; }
                set { this[this.tabla.CLIENTENUMERODOCColumn] = value; }
            }

            public bool IsCLIENTENUMERODOCNull()
            {
                return this.IsNull(this.tabla.CLIENTENUMERODOCColumn);
            }

            public void SetCLIENTENUMERODOCNull()
            {
                this[this.tabla.CLIENTENUMERODOCColumn] = Convert.DBNull;
            }

            public string CLIENTENOMBRE
            {
                get { return (string)this[this.tabla.CLIENTENOMBREColumn]; }
                set { this[this.tabla.CLIENTENOMBREColumn] = value; }
            }

            public bool IsCLIENTENOMBRENull()
            {
                return this.IsNull(this.tabla.CLIENTENOMBREColumn);
            }

            public void SetCLIENTENOMBRENull()
            {
                this[this.tabla.CLIENTENOMBREColumn] = Convert.DBNull;
            }

            public string CLIENTEAPELLIDO
            {
                get { return (string)this[this.tabla.CLIENTEAPELLIDOColumn]; }
                set { this[this.tabla.CLIENTEAPELLIDOColumn] = value; }
            }

            public bool IsCLIENTEAPELLIDONull()
            {
                return this.IsNull(this.tabla.CLIENTEAPELLIDOColumn);
            }

            public void SetCLIENTEAPELLIDONull()
            {
                this[this.tabla.CLIENTEAPELLIDOColumn] = Convert.DBNull;
            }

            public string CLIENTEINFO1
            {
                get { return (string)this[this.tabla.CLIENTEINFO1Column]; }
                set { this[this.tabla.CLIENTEINFO1Column] = value; }
            }

            public bool IsCLIENTEINFO1Null()
            {
                return this.IsNull(this.tabla.CLIENTEINFO1Column);
            }

            public void SetCLIENTEINFO1Null()
            {
                this[this.tabla.CLIENTEINFO1Column] = Convert.DBNull;
            }

            public string CLIENTEINFO2
            {
                get { return (string)this[this.tabla.CLIENTEINFO2Column]; }
                set { this[this.tabla.CLIENTEINFO2Column] = value; }
            }

            public bool IsCLIENTEINFO2Null()
            {
                return this.IsNull(this.tabla.CLIENTEINFO2Column);
            }

            public void SetCLIENTEINFO2Null()
            {
                this[this.tabla.CLIENTEINFO2Column] = Convert.DBNull;
            }

            public string CLIENTEINFO3
            {
                get { return (string)this[this.tabla.CLIENTEINFO3Column]; }
                set { this[this.tabla.CLIENTEINFO3Column] = value; }
            }

            public bool IsCLIENTEINFO3Null()
            {
                return this.IsNull(this.tabla.CLIENTEINFO3Column);
            }

            public void SetCLIENTEINFO3Null()
            {
                this[this.tabla.CLIENTEINFO3Column] = Convert.DBNull;
            }

            /// <summary>
            /// Has the same column name as PASARELAPAGO_TH.CODIGOSERVICIO, but each table owns its
            /// own DataColumn and no relation ties them, so changing a value in one table leaves
            /// the other unchanged.
            /// </summary>
            public decimal CODIGOSERVICIO
            {
                get { return (decimal)this[this.tabla.CODIGOSERVICIOColumn]; }
                set { this[this.tabla.CODIGOSERVICIOColumn] = value; }
            }

            public string MULTICREDITOLISTA
            {
                get { return (string)this[this.tabla.MULTICREDITOLISTAColumn]; }
                set { this[this.tabla.MULTICREDITOLISTAColumn] = value; }
            }

            public bool IsMULTICREDITOLISTANull()
            {
                return this.IsNull(this.tabla.MULTICREDITOLISTAColumn);
            }

            public void SetMULTICREDITOLISTANull()
            {
                this[this.tabla.MULTICREDITOLISTAColumn] = Convert.DBNull;
            }

            public string MULTICREDITONITS
            {
                get { return (string)this[this.tabla.MULTICREDITONITSColumn]; }
                set { this[this.tabla.MULTICREDITONITSColumn] = value; }
            }

            public bool IsMULTICREDITONITSNull()
            {
                return this.IsNull(this.tabla.MULTICREDITONITSColumn);
            }

            public void SetMULTICREDITONITSNull()
            {
                this[this.tabla.MULTICREDITONITSColumn] = Convert.DBNull;
            }

            public string VALORESCONIVALISTA
            {
                get { return (string)this[this.tabla.VALORESCONIVALISTAColumn]; }
                set { this[this.tabla.VALORESCONIVALISTAColumn] = value; }
            }

            public bool IsVALORESCONIVALISTANull()
            {
                return this.IsNull(this.tabla.VALORESCONIVALISTAColumn);
            }

            public void SetVALORESCONIVALISTANull()
            {
                this[this.tabla.VALORESCONIVALISTAColumn] = Convert.DBNull;
            }

            public string VALORESIVALISTA
            {
                get { return (string)this[this.tabla.VALORESIVALISTAColumn]; }
                set { this[this.tabla.VALORESIVALISTAColumn] = value; }
            }

            public bool IsVALORESIVALISTANull()
            {
                return this.IsNull(this.tabla.VALORESIVALISTAColumn);
            }

            public void SetVALORESIVALISTANull()
            {
                this[this.tabla.VALORESIVALISTAColumn] = Convert.DBNull;
            }

            /// <summary>
            /// Stored as given: these accessors only read and write the cell, and nothing here sums
            /// or counts other cells to produce it.
            /// </summary>
            public decimal TOTALCODIGOSSERV
            {
                get { return (decimal)this[this.tabla.TOTALCODIGOSSERVColumn]; }
                set { this[this.tabla.TOTALCODIGOSSERVColumn] = value; }
            }

            public bool IsTOTALCODIGOSSERVNull()
            {
                return this.IsNull(this.tabla.TOTALCODIGOSSERVColumn);
            }

            public void SetTOTALCODIGOSSERVNull()
            {
                this[this.tabla.TOTALCODIGOSSERVColumn] = Convert.DBNull;
            }

            /// <summary>
            /// ESTADO is read through a plain string cast with no null helper in this row, so it
            /// must be set on a row before this getter is used.
            /// </summary>
            public string ESTADO
            {
                get { return (string)this[this.tabla.ESTADOColumn]; }
                set { this[this.tabla.ESTADOColumn] = value; }
            }

            public string TRANSACCION
            {
                get { return (string)this[this.tabla.TRANSACCIONColumn]; }
                set { this[this.tabla.TRANSACCIONColumn] = value; }
            }

            public bool IsTRANSACCIONNull()
            {
                return this.IsNull(this.tabla.TRANSACCIONColumn);
            }

            public void SetTRANSACCIONNull()
            {
                this[this.tabla.TRANSACCIONColumn] = Convert.DBNull;
            }

            /// <summary>
            /// A decimal cell that may hold DBNull; check it with IsESTADOERRORNull first, because
            /// the unbox throws on DBNull.
            /// </summary>
            public decimal ESTADOERROR
            {
                get { return (decimal)this[this.tabla.ESTADOERRORColumn]; }
                set { this[this.tabla.ESTADOERRORColumn] = value; }
            }

            public bool IsESTADOERRORNull()
            {
                return this.IsNull(this.tabla.ESTADOERRORColumn);
            }

            public void SetESTADOERRORNull()
            {
                this[this.tabla.ESTADOERRORColumn] = Convert.DBNull;
            }

            public string ESTADODETALLE
            {
                get { return (string)this[this.tabla.ESTADODETALLEColumn]; }
                set { this[this.tabla.ESTADODETALLEColumn] = value; }
            }

            public bool IsESTADODETALLENull()
            {
                return this.IsNull(this.tabla.ESTADODETALLEColumn);
            }

            public void SetESTADODETALLENull()
            {
                this[this.tabla.ESTADODETALLEColumn] = Convert.DBNull;
            }

            public string ESTADORESPUESTA
            {
                get { return (string)this[this.tabla.ESTADORESPUESTAColumn]; }
                set { this[this.tabla.ESTADORESPUESTAColumn] = value; }
            }

            public bool IsESTADORESPUESTANull()
            {
                return this.IsNull(this.tabla.ESTADORESPUESTAColumn);
            }

            public void SetESTADORESPUESTANull()
            {
                this[this.tabla.ESTADORESPUESTAColumn] = Convert.DBNull;
            }

            /// <summary>
            /// These accessors only store and read the value. Nothing in this DataSet increments it
            /// or compares it with PASARELAPAGO_TH.LIMITEDESCARGAS.
            /// </summary>
            public decimal CONTADORDESCARGAS
            {
                get { return (decimal)this[this.tabla.CONTADORDESCARGASColumn]; }
                set { this[this.tabla.CONTADORDESCARGASColumn] = value; }
            }

            /// <summary>
            /// Unboxes to DateTime with no null helper in this row, unlike FECHAMODIFICACION below,
            /// so every row needs this set before it is read.
            /// </summary>
            public DateTime FECHACREACION
            {
                get { return (DateTime)this[this.tabla.FECHACREACIONColumn]; }
                set { this[this.tabla.FECHACREACIONColumn] = value; }
            }

            public DateTime FECHAMODIFICACION
            {
                get { return (DateTime)this[this.tabla.FECHAMODIFICACIONColumn]; }
                set { this[this.tabla.FECHAMODIFICACIONColumn] = value; }
            }

            /// <summary>
            /// FECHAMODIFICACION may stay DBNull. Test it here before reading, because the DateTime
            /// unbox throws on DBNull.
            /// </summary>
            public bool IsFECHAMODIFICACIONNull()
            {
                return this.IsNull(this.tabla.FECHAMODIFICACIONColumn);
            }

            public void SetFECHAMODIFICACIONNull()
            {
                this[this.tabla.FECHAMODIFICACIONColumn] = Convert.DBNull;
            }
        }

        [Serializable]
        public partial class PASARELAPAGO_THDataTable : TypedTableBase<PASARELAPAGO_THRow>
        {
            /// <summary>
            /// One field per column, assigned by the constructor below and read by the row class
            /// through the Column properties.
            /// </summary>
            private DataColumn columnaCODPASARELAPAGO;
            private DataColumn columnaCODCONEXION;
            private DataColumn columnaIDTIENDA;
            private DataColumn columnaIVA;
            private DataColumn columnaCLAVE;
            private DataColumn columnaCODIGOSERVICIO;
            private DataColumn columnaRUTAPASARELA;
            private DataColumn columnaUSUARIOPASARELA;
            private DataColumn columnaCODIGOPASARELA;
            private DataColumn columnaLIMITEDESCARGAS;

            /// <summary>
            /// Column positions are CODPASARELAPAGO 0, CODCONEXION 1, IDTIENDA 2, IVA 3, CLAVE 4,
            /// CODIGOSERVICIO 5, RUTAPASARELA 6, USUARIOPASARELA 7, CODIGOPASARELA 8 and
            /// LIMITEDESCARGAS 9. The all-values AddPASARELAPAGO_THRow depends on exactly this
            /// order.
            /// </summary>
            public PASARELAPAGO_THDataTable()
            {
                this.TableName = "PASARELAPAGO_TH";
                this.columnaCODPASARELAPAGO = new DataColumn("CODPASARELAPAGO", typeof(decimal));
                this.Columns.Add(this.columnaCODPASARELAPAGO);
                this.columnaCODCONEXION = new DataColumn("CODCONEXION", typeof(string));
                this.Columns.Add(this.columnaCODCONEXION);
                this.columnaIDTIENDA = new DataColumn("IDTIENDA", typeof(decimal));
                this.Columns.Add(this.columnaIDTIENDA);
                // IVA is a decimal stored as given, and nothing in this table applies it to
                // PETICIONPAGO_TH amounts.
                this.columnaIVA = new DataColumn("IVA", typeof(decimal));
                this.Columns.Add(this.columnaIVA);
                this.columnaCLAVE = new DataColumn("CLAVE", typeof(string));
                this.Columns.Add(this.columnaCLAVE);
                this.columnaCODIGOSERVICIO = new DataColumn("CODIGOSERVICIO", typeof(decimal));
                this.Columns.Add(this.columnaCODIGOSERVICIO);
                this.columnaRUTAPASARELA = new DataColumn("RUTAPASARELA", typeof(string));
                this.Columns.Add(this.columnaRUTAPASARELA);
                this.columnaUSUARIOPASARELA = new DataColumn("USUARIOPASARELA", typeof(string));
                this.Columns.Add(this.columnaUSUARIOPASARELA);
                this.columnaCODIGOPASARELA = new DataColumn("CODIGOPASARELA", typeof(string));
                this.Columns.Add(this.columnaCODIGOPASARELA);
                this.columnaLIMITEDESCARGAS = new DataColumn("LIMITEDESCARGAS", typeof(decimal));
                this.Columns.Add(this.columnaLIMITEDESCARGAS);
            }

            protected PASARELAPAGO_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CODPASARELAPAGOColumn
            {
                get { return this.columnaCODPASARELAPAGO; }
            }

            public DataColumn CODCONEXIONColumn
            {
                get { return this.columnaCODCONEXION; }
            }

            public DataColumn IDTIENDAColumn
            {
                get { return this.columnaIDTIENDA; }
            }

            public DataColumn IVAColumn
            {
                get { return this.columnaIVA; }
            }

            public DataColumn CLAVEColumn
            {
                get { return this.columnaCLAVE; }
            }

            public DataColumn CODIGOSERVICIOColumn
            {
                get { return this.columnaCODIGOSERVICIO; }
            }

            public DataColumn RUTAPASARELAColumn
            {
                get { return this.columnaRUTAPASARELA; }
            }

            public DataColumn USUARIOPASARELAColumn
            {
                get { return this.columnaUSUARIOPASARELA; }
            }

            public DataColumn CODIGOPASARELAColumn
            {
                get { return this.columnaCODIGOPASARELA; }
            }

            public DataColumn LIMITEDESCARGASColumn
            {
                get { return this.columnaLIMITEDESCARGAS; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at that position; the index must be between 0 and Count - 1.
            /// </summary>
            public PASARELAPAGO_THRow this[int index]
            {
                get { return (PASARELAPAGO_THRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new detached row has all ten cells set to DBNull until the caller assigns them.
            /// </summary>
            public PASARELAPAGO_THRow NewPASARELAPAGO_THRow()
            {
                return (PASARELAPAGO_THRow)this.NewRow();
            }

            public void AddPASARELAPAGO_THRow(PASARELAPAGO_THRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// The ten arguments map one to one onto the ten columns by position. Example: the
            /// sixth argument, CODIGOSERVICIO, goes to index 5. Each decimal argument fills a
            /// decimal column, so those values need no conversion, and none of them can be left
            /// DBNull through this overload.
            /// </summary>
            public PASARELAPAGO_THRow AddPASARELAPAGO_THRow(decimal CODPASARELAPAGO, string CODCONEXION, decimal IDTIENDA, decimal IVA,
                string CLAVE, decimal CODIGOSERVICIO, string RUTAPASARELA, string USUARIOPASARELA, string CODIGOPASARELA, decimal LIMITEDESCARGAS)
            {
                PASARELAPAGO_THRow row = this.NewPASARELAPAGO_THRow();
                // ItemArray assigns the elements in column order; an array longer than the column
                // count makes it throw before the row is added.
                row.ItemArray = new object[] { CODPASARELAPAGO, CODCONEXION, IDTIENDA, IVA, CLAVE, CODIGOSERVICIO, RUTAPASARELA,
                    USUARIOPASARELA, CODIGOPASARELA, LIMITEDESCARGAS };
                // Appends the row at the end; it is returned so callers need not look it up at
                // Count - 1.
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Lets the base class create a PASARELAPAGO_THDataTable rather than a plain DataTable
            /// when it makes a fresh instance.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new PASARELAPAGO_THDataTable();
            }

            /// <summary>
            /// Makes the base NewRow produce PASARELAPAGO_THRow instances, which the casts in this
            /// table depend on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PASARELAPAGO_THRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(PASARELAPAGO_THRow);
            }
        }

        public partial class PASARELAPAGO_THRow : DataRow
        {
            private PASARELAPAGO_THDataTable tabla;

            /// <summary>
            /// This row declares no null helpers, and every getter casts the raw cell, so reading
            /// any column of a new row throws InvalidCastException until that column has been set.
            /// </summary>
            internal PASARELAPAGO_THRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (PASARELAPAGO_THDataTable)this.Table;
            }

            public decimal CODPASARELAPAGO
            {
                get { return (decimal)this[this.tabla.CODPASARELAPAGOColumn]; }
                set { this[this.tabla.CODPASARELAPAGOColumn] = value; }
            }

            public string CODCONEXION
            {
                get { return (string)this[this.tabla.CODCONEXIONColumn]; }
                set { this[this.tabla.CODCONEXIONColumn] = value; }
            }

            public decimal IDTIENDA
            {
                get { return (decimal)this[this.tabla.IDTIENDAColumn]; }
                set { this[this.tabla.IDTIENDAColumn] = value; }
            }

            /// <summary>
            /// Unboxes the stored decimal exactly as given; no rounding or scaling happens here.
            /// </summary>
            public decimal IVA
            {
                get { return (decimal)this[this.tabla.IVAColumn]; }
                set { this[this.tabla.IVAColumn] = value; }
            }

            public string CLAVE
            {
                // String cell read by a plain cast; a DBNull value throws InvalidCastException.
                get { return (string)this[this.tabla.CLAVEColumn]; }
                set { this[this.tabla.CLAVEColumn] = value; }
            }

            public decimal CODIGOSERVICIO
            {
                get { return (decimal)this[this.tabla.CODIGOSERVICIOColumn]; }
                set { this[this.tabla.CODIGOSERVICIOColumn] = value; }
            }

            public string RUTAPASARELA
            {
                get { return (string)this[this.tabla.RUTAPASARELAColumn]; }
                set { this[this.tabla.RUTAPASARELAColumn] = value; }
            }

            public string USUARIOPASARELA
            {
                get { return (string)this[this.tabla.USUARIOPASARELAColumn]; }
                set { this[this.tabla.USUARIOPASARELAColumn] = value; }
            }

            public string CODIGOPASARELA
            {
                get { return (string)this[this.tabla.CODIGOPASARELAColumn]; }
                set { this[this.tabla.CODIGOPASARELAColumn] = value; }
            }

            public decimal LIMITEDESCARGAS
            {
                // Unboxes to decimal, and nothing here compares it with
                // PETICIONPAGO_TH.CONTADORDESCARGAS.
                get { return (decimal)this[this.tabla.LIMITEDESCARGASColumn]; }
                set { this[this.tabla.LIMITEDESCARGASColumn] = value; }
            }
        }
    }
}
