/*
 * Holds a typed DataSet with a single table, Usuario_TH, which UsuarioBD.Seleccionar fills and
 * UsuarioBD.DataSource exposes as a plain DataTable. The table declares eleven columns, but the
 * typed row has a property only for Clave, so the other columns must be read by column name. The
 * overrides make each row the table creates a Usuario_THRow.
 */
using System;
using System.Data;

namespace EvbeLio.AH.BD
{
    /// <summary>
    /// DataSet tipado UsuarioDs en su forma mas simple: la tabla Usuario_TH, sus columnas y la fila tipada.
    /// </summary>
    [Serializable]
    public partial class UsuarioDs : DataSet
    {
        private Usuario_THDataTable tablaUsuario_TH;

        public UsuarioDs()
        {
            this.DataSetName = "UsuarioDs";
            this.tablaUsuario_TH = new Usuario_THDataTable();
            this.Tables.Add(this.tablaUsuario_TH);
        }

        public Usuario_THDataTable Usuario_TH
        {
            get { return this.tablaUsuario_TH; }
        }

        [Serializable]
        public partial class Usuario_THDataTable : TypedTableBase<Usuario_THRow>
        {
            public Usuario_THDataTable()
            {
                this.TableName = "Usuario_TH";
                this.Columns.Add(new DataColumn("Usuario", typeof(string)));
                this.Columns.Add(new DataColumn("DescripcionUsuario", typeof(string)));
                this.Columns.Add(new DataColumn("Clave", typeof(string)));
                this.Columns.Add(new DataColumn("Inactivo", typeof(string)));
                this.Columns.Add(new DataColumn("Cambiar", typeof(string)));
                this.Columns.Add(new DataColumn("Email", typeof(string)));
                this.Columns.Add(new DataColumn("UsuarioLdap", typeof(string)));
                this.Columns.Add(new DataColumn("FechaCambioClave", typeof(DateTime)));
                this.Columns.Add(new DataColumn("FechaUltimoAcceso", typeof(DateTime)));
                this.Columns.Add(new DataColumn("Estado", typeof(string)));
                this.Columns.Add(new DataColumn("Contador", typeof(decimal)));
            }

            /// <summary>
            /// This protected constructor hands the serialized data to the base class, so the
            /// [Serializable] table can be rebuilt as this typed class.
            /// </summary>
            protected Usuario_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Returns this typed table, so copies made through Clone or Copy keep their typed
            /// rows.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Usuario_THDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Usuario_THRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(Usuario_THRow);
            }
        }

        public partial class Usuario_THRow : DataRow
        {
            internal Usuario_THRow(DataRowBuilder rb) : base(rb)
            {
            }

            /// <summary>
            /// The getter casts directly, so a row whose Clave is NULL throws InvalidCastException;
            /// check for DBNull by column name before reading it.
            /// </summary>
            public string Clave
            {
                get { return (string)this["Clave"]; }
                set { this["Clave"] = value; }
            }
        }
    }
}
