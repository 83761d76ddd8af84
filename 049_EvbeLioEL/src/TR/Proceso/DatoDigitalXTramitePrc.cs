/*
 * Reads and deletes the files attached to requests. A caller fills CODDATODIGITALXTRAMITE on a row
 * from CrearModelo, then Seleccionar loads that file into a typed row or Eliminar removes it, each
 * through the parameterized queries of TramiteBasePrc.
 */
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.TR.BD;

namespace EvbeLio.TR.Proceso
{
    /// <summary>Files attached to a request (DATODIGITALXTRAMITE_TTR).</summary>
    public class DatoDigitalXTramitePrc : TramiteBasePrc
    {
        /// <summary>
        /// Same as passing false as accesoAFinalizacion.
        /// </summary>
        public DatoDigitalXTramitePrc(Motor motor) : base(motor, false) { }

        public DatoDigitalXTramitePrc(Motor motor, bool accesoAFinalizacion) : base(motor, accesoAFinalizacion) { }

        /// <summary>An empty file row to fill in.</summary>
        public static DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow CrearModelo()
        {
            return new DatoDigitalXTramiteDs().DATODIGITALXTRAMITE_TTR.NewDATODIGITALXTRAMITE_TTRRow();
        }

        /// <summary>The file modelo.CODDATODIGITALXTRAMITE, with its content; ApplicationException when it does not exist.</summary>
        public DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow Seleccionar(DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow modelo)
        {
            DatoDigitalXTramiteDs ds = new DatoDigitalXTramiteDs();
            // The {0} becomes a parameter holding the code; ELIMINADO is not selected, so it stays
            // DBNull in the returned row.
            DataTable tabla = Consultar("SELECT CODDATODIGITALXTRAMITE, CODTRAMITE, NOMBRE, FORMATO, ARCHIVO FROM DATODIGITALXTRAMITE_TTR WHERE CODDATODIGITALXTRAMITE = {0}",
                "codDatoDigitalXTramite", modelo.CODDATODIGITALXTRAMITE);
            if (tabla.Rows.Count == 0)
                throw new System.ApplicationException("No se encuentra el archivo " + modelo.CODDATODIGITALXTRAMITE);
            // ImportRow copies the columns by name into a row built by the typed table, which is
            // why the cast below holds.
            ds.DATODIGITALXTRAMITE_TTR.ImportRow(tabla.Rows[0]);
            return (DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow)ds.DATODIGITALXTRAMITE_TTR.Rows[0];
        }

        public void Eliminar(DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow modelo)
        {
            // There is no count check: a code that matches nothing removes nothing and raises no
            // error.
            Ejecutar("DELETE FROM DATODIGITALXTRAMITE_TTR WHERE CODDATODIGITALXTRAMITE = {0}", "codDatoDigitalXTramite", modelo.CODDATODIGITALXTRAMITE);
        }
    }
}
