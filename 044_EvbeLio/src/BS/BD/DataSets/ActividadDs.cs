/*
 * Defines a typed DataSet with a single table, Actividad_TBS, which has sixteen columns, plus a
 * row class whose properties read and write those columns by name. The table overrides the
 * row-type hooks, so rows it creates through NewRow or a load are Actividad_TBSRow objects that
 * callers can cast to. Getters cast the stored value straight to the property type, so reading a
 * column that holds DBNull throws. The Is...Null methods let callers test first, but they exist
 * for only eight of the columns.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ActividadBD, en su forma más simple: las tablas que se cargan por nombre;
    /// las tipadas llevan las columnas y filas que leen ActividadUC.
    /// </summary>
    public class ActividadDs : DataSet
    {
        public ActividadDs()
        {
            // The typed table is added here, so Tables["Actividad_TBS"] finds it when data is
            // loaded by that name.
            DataSetName = "ActividadDs";
            Tables.Add(new Actividad_TBSDataTable());
        }

        public class Actividad_TBSDataTable : TypedTableBase<Actividad_TBSRow>
        {
            /// <summary>
            /// Columns are added with default settings, so each one accepts DBNull and none is a
            /// key. ActividadCosto and ActividadCupo are strings, while CostoProgramado and
            /// IntensidadHoraria are decimals.
            /// </summary>
            public Actividad_TBSDataTable() : base()
            {
                TableName = "Actividad_TBS";
                Columns.Add("Actividad", typeof(string));
                Columns.Add("ActividadCosto", typeof(string));
                Columns.Add("ActividadCupo", typeof(string));
                Columns.Add("ActividadLugar", typeof(string));
                Columns.Add("CodActividadTipo", typeof(decimal));
                Columns.Add("CodCiudad", typeof(decimal));
                Columns.Add("CodEstado", typeof(decimal));
                Columns.Add("CodInstitucion", typeof(decimal));
                Columns.Add("CodResponsable", typeof(decimal));
                Columns.Add("CostoProgramado", typeof(decimal));
                Columns.Add("FechaFin", typeof(DateTime));
                Columns.Add("FechaIni", typeof(DateTime));
                Columns.Add("IntensidadHoraria", typeof(decimal));
                Columns.Add("Modalidad", typeof(string));
                Columns.Add("Obs", typeof(string));
                Columns.Add("Publicar", typeof(string));
            }

            /// <summary>
            /// Reports Actividad_TBSRow as the row type for the row arrays that the table builds.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(Actividad_TBSRow);
            }

            /// <summary>
            /// Makes NewRow and loads create Actividad_TBSRow instead of a plain DataRow; without
            /// this override, casting rows to Actividad_TBSRow fails.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Actividad_TBSRow(builder);
            }
        }

        public class Actividad_TBSRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so code outside this assembly gets rows only from the
            /// table.
            /// </summary>
            internal Actividad_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// A DBNull in Actividad makes this cast throw InvalidCastException, and this column
            /// has no Is...Null check.
            /// </summary>
            public string Actividad
            {
                get { return (string)this["Actividad"]; }
                set { this["Actividad"] = value; }
            }

            public string ActividadCosto
            {
                get { return (string)this["ActividadCosto"]; }
                set { this["ActividadCosto"] = value; }
            }

            public string ActividadCupo
            {
                get { return (string)this["ActividadCupo"]; }
                set { this["ActividadCupo"] = value; }
            }

            public string ActividadLugar
            {
                get { return (string)this["ActividadLugar"]; }
                set { this["ActividadLugar"] = value; }
            }

            /// <summary>
            /// Decimal getters unbox directly, so a code stored as DBNull throws; CodActividadTipo,
            /// CodCiudad and CodEstado have no Is...Null helper.
            /// </summary>
            public decimal CodActividadTipo
            {
                get { return (decimal)this["CodActividadTipo"]; }
                set { this["CodActividadTipo"] = value; }
            }

            public decimal CodCiudad
            {
                get { return (decimal)this["CodCiudad"]; }
                set { this["CodCiudad"] = value; }
            }

            public decimal CodEstado
            {
                get { return (decimal)this["CodEstado"]; }
                set { this["CodEstado"] = value; }
            }

            public decimal CodInstitucion
            {
                get { return (decimal)this["CodInstitucion"]; }
                set { this["CodInstitucion"] = value; }
            }

            public decimal CodResponsable
            {
                get { return (decimal)this["CodResponsable"]; }
                set { this["CodResponsable"] = value; }
            }

            public decimal CostoProgramado
            {
                get { return (decimal)this["CostoProgramado"]; }
                set { this["CostoProgramado"] = value; }
            }

            /// <summary>
            /// FechaFin and FechaIni also throw on DBNull and have no Is...Null helper.
            /// </summary>
            public DateTime FechaFin
            {
                get { return (DateTime)this["FechaFin"]; }
                set { this["FechaFin"] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this["FechaIni"]; }
                set { this["FechaIni"] = value; }
            }

            public decimal IntensidadHoraria
            {
                get { return (decimal)this["IntensidadHoraria"]; }
                set { this["IntensidadHoraria"] = value; }
            }

            /// <summary>
            /// Modalidad and Publicar also lack an Is...Null helper, so their getters throw when
            /// the value is DBNull.
            /// </summary>
            public string Modalidad
            {
                get { return (string)this["Modalidad"]; }
                set { this["Modalidad"] = value; }
            }

            public string Obs
            {
                get { return (string)this["Obs"]; }
                set { this["Obs"] = value; }
            }

            public string Publicar
            {
                get { return (string)this["Publicar"]; }
                set { this["Publicar"] = value; }
            }

            /// <summary>
            /// These methods test for DBNull by column name and should be called before the
            /// matching getter; for example, IsCostoProgramadoNull() returning true means that
            /// reading CostoProgramado would throw.
            /// </summary>
            public bool IsActividadCostoNull()
            {
                return IsNull("ActividadCosto");
            }

            public bool IsActividadCupoNull()
            {
                return IsNull("ActividadCupo");
            }

            public bool IsActividadLugarNull()
            {
                return IsNull("ActividadLugar");
            }

            public bool IsCodInstitucionNull()
            {
                return IsNull("CodInstitucion");
            }

            public bool IsCodResponsableNull()
            {
                return IsNull("CodResponsable");
            }

            public bool IsCostoProgramadoNull()
            {
                return IsNull("CostoProgramado");
            }

            public bool IsIntensidadHorariaNull()
            {
                return IsNull("IntensidadHoraria");
            }

            public bool IsObsNull()
            {
                return IsNull("Obs");
            }
        }
    }
}
