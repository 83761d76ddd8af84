/*
 * Holds history rows of a request in a typed DataSet. The constructor adds TRAMITEEVOLUCION_TTR
 * with seven columns, and the table's overrides make each row a TRAMITEEVOLUCION_TTRRow, so a
 * caller such as TramiteEvolucionPrc.CrearModelo gets typed rows to fill in.
 */
using System;
using System.Data;

namespace EvbeLio.TR.BD
{
    /// <summary>The history of a request (TRAMITEEVOLUCION_TTR): one row per step and decision.</summary>
    public class TramiteEvolucionDs : DataSet
    {
        public TramiteEvolucionDs()
        {
            Tables.Add(new TRAMITEEVOLUCION_TTRDataTable());
        }

        /// <summary>
        /// Resolved by the name passed to the table's base constructor; the two strings must stay
        /// equal or this returns null.
        /// </summary>
        public TRAMITEEVOLUCION_TTRDataTable TRAMITEEVOLUCION_TTR { get { return (TRAMITEEVOLUCION_TTRDataTable)Tables["TRAMITEEVOLUCION_TTR"]; } }

        public class TRAMITEEVOLUCION_TTRDataTable : DataTable
        {
            public TRAMITEEVOLUCION_TTRDataTable() : base("TRAMITEEVOLUCION_TTR")
            {
                Columns.Add("CODTRAMITEEVOLUCION", typeof(decimal));
                // Links the history row to its TRAMITE_TTR request; TramiteEvolucionPrc.Filtrar
                // reads only this column of its model row.
                Columns.Add("CODTRAMITE", typeof(decimal));
                Columns.Add("CODTRAMITEPASO", typeof(decimal));
                // Holds the state reached at that step; Filtrar joins it to TRAMITEESTADO_TTR
                // together with the request type to get the state's name.
                Columns.Add("CODTRAMITEESTADO", typeof(decimal));
                Columns.Add("EVOLUCION", typeof(string));
                Columns.Add("MOTIVO", typeof(string));
                // Sets the order of the history: Filtrar sorts by this date, oldest first.
                Columns.Add("FECHACREACION", typeof(DateTime));
            }

            public TRAMITEEVOLUCION_TTRRow NewTRAMITEEVOLUCION_TTRRow() { return (TRAMITEEVOLUCION_TTRRow)NewRow(); }

            protected override Type GetRowType() { return typeof(TRAMITEEVOLUCION_TTRRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TRAMITEEVOLUCION_TTRRow(builder); }
        }

        public class TRAMITEEVOLUCION_TTRRow : DataRow
        {
            internal TRAMITEEVOLUCION_TTRRow(DataRowBuilder builder) : base(builder) { }

            public decimal CODTRAMITEEVOLUCION
            {
                get { return (decimal)this["CODTRAMITEEVOLUCION"]; }
                set { this["CODTRAMITEEVOLUCION"] = value; }
            }

            public decimal CODTRAMITE
            {
                // Each getter casts the stored value directly, so reading a column that is still
                // DBNull throws InvalidCastException; every column of a fresh model row is DBNull.
                get { return (decimal)this["CODTRAMITE"]; }
                set { this["CODTRAMITE"] = value; }
            }

            public decimal CODTRAMITEPASO
            {
                get { return (decimal)this["CODTRAMITEPASO"]; }
                set { this["CODTRAMITEPASO"] = value; }
            }

            public decimal CODTRAMITEESTADO
            {
                get { return (decimal)this["CODTRAMITEESTADO"]; }
                set { this["CODTRAMITEESTADO"] = value; }
            }

            public string EVOLUCION
            {
                get { return (string)this["EVOLUCION"]; }
                set { this["EVOLUCION"] = value; }
            }

            public string MOTIVO
            {
                get { return (string)this["MOTIVO"]; }
                set { this["MOTIVO"] = value; }
            }

            public DateTime FECHACREACION
            {
                get { return (DateTime)this["FECHACREACION"]; }
                set { this["FECHACREACION"] = value; }
            }
        }
    }
}
