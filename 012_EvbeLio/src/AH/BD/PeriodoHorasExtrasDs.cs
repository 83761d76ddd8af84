/*
 * Holds a typed DataSet with a single table, PERIODOHORASEXTRAS_TH, which PeriodoHorasExtrasBD
 * fills through its one instance and then reads by row position. The DataSet constructor creates
 * the table once and registers it, so the property and the loaded data always refer to the same
 * object. The table's overrides make each row it creates a PERIODOHORASEXTRAS_THRow, so the
 * indexer and the typed row properties can cast without failing.
 */
using System;
using System.Data;

namespace EvbeLio.AH.BD
{
    /// <summary>
    /// DataSet tipado PeriodoHorasExtrasDs en su forma mas simple: la tabla PERIODOHORASEXTRAS_TH con las columnas que lee
    /// NovOcasionalPrc (periodo, tipo de jornada y limite de horas extras); PeriodoHorasExtrasBD la llena.
    /// </summary>
    [Serializable]
    public partial class PeriodoHorasExtrasDs : DataSet
    {
        private PERIODOHORASEXTRAS_THDataTable tablaPERIODOHORASEXTRAS_TH;

        public PeriodoHorasExtrasDs()
        {
            this.DataSetName = "PeriodoHorasExtrasDs";
            this.tablaPERIODOHORASEXTRAS_TH = new PERIODOHORASEXTRAS_THDataTable();
            this.Tables.Add(this.tablaPERIODOHORASEXTRAS_TH);
        }

        public PERIODOHORASEXTRAS_THDataTable PERIODOHORASEXTRAS_TH
        {
            get { return this.tablaPERIODOHORASEXTRAS_TH; }
        }

        [Serializable]
        public partial class PERIODOHORASEXTRAS_THDataTable : TypedTableBase<PERIODOHORASEXTRAS_THRow>
        {
            public PERIODOHORASEXTRAS_THDataTable()
            {
                this.TableName = "PERIODOHORASEXTRAS_TH";
                // These column names must match the columns selected in
                // PeriodoHorasExtrasBD.ObtenerPeriodoLimite, because the row properties read the
                // values by these names.
                this.Columns.Add("FECHAINICIAL", typeof(DateTime));
                this.Columns.Add("FECHAFINAL", typeof(DateTime));
                this.Columns.Add("TIPOJORNADA", typeof(string));
                this.Columns.Add("LIMITEDEHORAS", typeof(decimal));
            }

            protected PERIODOHORASEXTRAS_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// The cast has no bounds check of its own, so index 0 on an empty table throws; that
            /// is why ObtenerPeriodoLimite tests Rows.Count before calling it.
            /// </summary>
            public PERIODOHORASEXTRAS_THRow this[int index]
            {
                get { return (PERIODOHORASEXTRAS_THRow)this.Rows[index]; }
            }

            protected override DataTable CreateInstance()
            {
                return new PERIODOHORASEXTRAS_THDataTable();
            }

            /// <summary>
            /// Makes each new row, including rows loaded from the database, a
            /// PERIODOHORASEXTRAS_THRow; without it the casts in the indexer would fail.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PERIODOHORASEXTRAS_THRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(PERIODOHORASEXTRAS_THRow);
            }
        }

        public partial class PERIODOHORASEXTRAS_THRow : DataRow
        {
            internal PERIODOHORASEXTRAS_THRow(DataRowBuilder rb) : base(rb)
            {
            }

            /// <summary>
            /// All four properties cast directly, so a NULL column arrives as DBNull and throws
            /// InvalidCastException when it is read.
            /// </summary>
            public DateTime FECHAINICIAL
            {
                get { return (DateTime)this["FECHAINICIAL"]; }
                set { this["FECHAINICIAL"] = value; }
            }

            public DateTime FECHAFINAL
            {
                get { return (DateTime)this["FECHAFINAL"]; }
                set { this["FECHAFINAL"] = value; }
            }

            public string TIPOJORNADA
            {
                get { return (string)this["TIPOJORNADA"]; }
                set { this["TIPOJORNADA"] = value; }
            }

            public decimal LIMITEDEHORAS
            {
                get { return (decimal)this["LIMITEDEHORAS"]; }
                set { this["LIMITEDEHORAS"] = value; }
            }
        }
    }
}
