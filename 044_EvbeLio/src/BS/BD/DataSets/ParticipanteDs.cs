/*
 * Holds one typed table of participant rows with eight fixed columns, created in the constructor
 * so the DataSet can be used before anything is loaded. The table's row-factory and row-type
 * overrides make every row it creates a Participante_TBSRow. That row's properties read and write
 * cells by column name and unbox them to the column's type. Only Puesto has a null check, so
 * reading any other property on a cell that holds DBNull throws InvalidCastException.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ParticipanteBD, en su forma más simple: las tablas que se cargan por nombre;
    /// las tipadas llevan las columnas y filas que leen ParticipanteUC.
    /// </summary>
    public class ParticipanteDs : DataSet
    {
        public ParticipanteDs()
        {
            DataSetName = "ParticipanteDs";
            // The typed table is added as an instance rather than by name, so "Participante_TBS"
            // in this DataSet already has these columns and this row type. Adding another table
            // with the same name would make Tables.Add throw DuplicateNameException.
            Tables.Add(new Participante_TBSDataTable());
        }

        public class Participante_TBSDataTable : TypedTableBase<Participante_TBSRow>
        {
            public Participante_TBSDataTable() : base()
            {
                TableName = "Participante_TBS";
                // Columns.Add leaves AllowDBNull at its default of true, so any cell may hold
                // DBNull even though the row properties expose non-nullable types.
                Columns.Add("CodEmpleado", typeof(decimal));
                Columns.Add("CodTipoActividad", typeof(decimal));
                Columns.Add("FechaInscripcion", typeof(DateTime));
                Columns.Add("NumDocParticipante", typeof(string));
                Columns.Add("Participante", typeof(string));
                Columns.Add("Puesto", typeof(string));
                Columns.Add("Relacion", typeof(string));
                Columns.Add("TipoDoc", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(Participante_TBSRow);
            }

            /// <summary>
            /// NewRow and table loads build their rows through this override; without it rows would
            /// be plain DataRow objects and casts to Participante_TBSRow would fail.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Participante_TBSRow(builder);
            }
        }

        public class Participante_TBSRow : DataRow
        {
            internal Participante_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodEmpleado
            {
                // The getter unboxes the stored object straight to decimal, which works because
                // the column's DataType is decimal; a DBNull cell throws InvalidCastException.
                get { return (decimal)this["CodEmpleado"]; }
                set { this["CodEmpleado"] = value; }
            }

            public decimal CodTipoActividad
            {
                get { return (decimal)this["CodTipoActividad"]; }
                set { this["CodTipoActividad"] = value; }
            }

            public DateTime FechaInscripcion
            {
                get { return (DateTime)this["FechaInscripcion"]; }
                set { this["FechaInscripcion"] = value; }
            }

            public string NumDocParticipante
            {
                get { return (string)this["NumDocParticipante"]; }
                set { this["NumDocParticipante"] = value; }
            }

            public string Participante
            {
                get { return (string)this["Participante"]; }
                set { this["Participante"] = value; }
            }

            public string Puesto
            {
                get { return (string)this["Puesto"]; }
                set { this["Puesto"] = value; }
            }

            public string Relacion
            {
                get { return (string)this["Relacion"]; }
                set { this["Relacion"] = value; }
            }

            public string TipoDoc
            {
                get { return (string)this["TipoDoc"]; }
                set { this["TipoDoc"] = value; }
            }

            /// <summary>
            /// Check this before reading Puesto: it returns true for a row whose Puesto cell is
            /// DBNull, where the Puesto getter would throw.
            /// </summary>
            public bool IsPuestoNull()
            {
                return IsNull("Puesto");
            }
        }
    }
}
