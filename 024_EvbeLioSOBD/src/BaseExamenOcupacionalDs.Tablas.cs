/*
 * Builds BaseExamenOcupacionalDs with one typed table and three untyped ones. It also declares the
 * typed row, its change-event delegate and the event arguments. The constructor adds
 * CONDICIONESSALUD_TSSDataTable, which sets its name and runs InitClass between BeginInit and
 * EndInit. It then adds three tables that are created by name with no columns. The four change
 * events on the typed table use the delegate, which passes the row and its DataRowAction.
 */
using System;
using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Lo que falta de BaseExamenOcupacionalDs (sus piezas .cs y .Designer.cs), en su forma más simple: los
    /// constructores, el tipo de fila con sus eventos y las tablas que BaseExamenOcupacionalBD carga por nombre.
    /// </summary>
    public partial class BaseExamenOcupacionalDs
    {
        public BaseExamenOcupacionalDs()
        {
            DataSetName = "BaseExamenOcupacionalDs";
            Tables.Add(new CONDICIONESSALUD_TSSDataTable());
            // Tables.Add(string) creates an empty table with this name. The names must stay
            // distinct, because a duplicate table name throws DuplicateNameException.
            Tables.Add("CONDICIONESSALUDANTECEDENTE_TSS");
            Tables.Add("CONDICIONESSALUDDX_TSS");
            Tables.Add("CONDICIONESSALUDRECO_TSS");
        }

        public delegate void CONDICIONESSALUD_TSSRowChangeEventHandler(object sender, CONDICIONESSALUD_TSSRowChangeEvent e);

        public partial class CONDICIONESSALUD_TSSDataTable
        {
            public event CONDICIONESSALUD_TSSRowChangeEventHandler CONDICIONESSALUD_TSSRowChanging;

            public event CONDICIONESSALUD_TSSRowChangeEventHandler CONDICIONESSALUD_TSSRowChanged;

            public event CONDICIONESSALUD_TSSRowChangeEventHandler CONDICIONESSALUD_TSSRowDeleting;

            public event CONDICIONESSALUD_TSSRowChangeEventHandler CONDICIONESSALUD_TSSRowDeleted;

            public CONDICIONESSALUD_TSSDataTable()
            {
                TableName = "CONDICIONESSALUD_TSS";
                // Wrapping InitClass in BeginInit and EndInit defers the table's initialization
                // work until EndInit.
                BeginInit();
                InitClass();
                EndInit();
            }
        }

        public class CONDICIONESSALUD_TSSRow : DataRow
        {
            /// <summary>
            /// Internal, so code outside this assembly gets rows from the table, which supplies the
            /// DataRowBuilder, rather than creating them with new.
            /// </summary>
            internal CONDICIONESSALUD_TSSRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class CONDICIONESSALUD_TSSRowChangeEvent : EventArgs
        {
            /// <summary>
            /// The row and the action are set once in the constructor and only read afterwards.
            /// </summary>
            private CONDICIONESSALUD_TSSRow eventRow;

            private DataRowAction eventAction;

            public CONDICIONESSALUD_TSSRowChangeEvent(CONDICIONESSALUD_TSSRow row, DataRowAction action)
            {
                eventRow = row;
                eventAction = action;
            }

            public CONDICIONESSALUD_TSSRow Row
            {
                get { return eventRow; }
            }

            public DataRowAction Action
            {
                get { return eventAction; }
            }
        }
    }
}
