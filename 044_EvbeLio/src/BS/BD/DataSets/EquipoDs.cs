/*
 * Defines a DataSet with one typed table, Equipo_TBS, of two string columns, Equipo and Puesto,
 * which Equipo_TBSRow exposes as properties. Only Puesto has a DBNull check.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de EquipoBD, en su forma más simple: las tablas que se cargan por nombre;
    /// las tipadas llevan las columnas y filas que leen EquipoUC.
    /// </summary>
    public class EquipoDs : DataSet
    {
        public EquipoDs()
        {
            DataSetName = "EquipoDs";
            Tables.Add(new Equipo_TBSDataTable());
        }

        public class Equipo_TBSDataTable : TypedTableBase<Equipo_TBSRow>
        {
            public Equipo_TBSDataTable() : base()
            {
                TableName = "Equipo_TBS";
                Columns.Add("Equipo", typeof(string));
                Columns.Add("Puesto", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(Equipo_TBSRow);
            }

            /// <summary>
            /// Returns Equipo_TBSRow so that rows from NewRow or from a load can be cast to the
            /// typed row.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Equipo_TBSRow(builder);
            }
        }

        public class Equipo_TBSRow : DataRow
        {
            internal Equipo_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Equipo
            {
                // A string getter still throws InvalidCastException on DBNull, and Equipo has no
                // null check, so this getter assumes the column is filled.
                get { return (string)this["Equipo"]; }
                set { this["Equipo"] = value; }
            }

            public string Puesto
            {
                get { return (string)this["Puesto"]; }
                set { this["Puesto"] = value; }
            }

            /// <summary>
            /// Returns true when Puesto holds DBNull, so read Puesto only when this returns false.
            /// </summary>
            public bool IsPuestoNull()
            {
                return IsNull("Puesto");
            }
        }
    }
}
