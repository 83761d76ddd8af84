using System;
using System.Data;
using System.IO;
using LibreriaBD = EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class DatoDigitalXActividadBD : LibreriaBD.BaseBD
    {
        private DatoDigitalXActividadDs dsDatoDigitalXActividad;
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcSel;
        private IDbCommand dcDel;
        private IDbDataAdapter daDatos;

        public DatoDigitalXActividadBD(LibreriaBD.Motor motor)
            : base(motor)
        {
            dsDatoDigitalXActividad = new DatoDigitalXActividadDs();

            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);

            // The adapter is bound to dcSel, so the SQL that CargarFiltro sets on dcSel is what
            // the adapter loads.
            daDatos = Motor.CrearDataAdapter(dcSel);
        }

        public void CargarFiltro(decimal codActividad)
        {
            Motor.Seguridad.Permiso("DatoDigitalXActividad", "S");

            // The command is reused across calls, so parameters from the previous call are removed
            // before new ones are added.
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT dda.codactividad, dd.coddatodigital, dd.datodigital, dda.folio, dda.formato " +
                  "FROM DatoDigitalXActividad_TSO dda, DatoDigital_TPP dd " +
                  "WHERE dd.coddatodigital = dda.coddatodigital " +
                  "AND dda.codactividad = " + Motor.CrearParam(dcSel, "CodActividad", codActividad);

            Motor.CargarDatos(dsDatoDigitalXActividad, daDatos, "Filtro", true);
        }

        public void Insertar(decimal codActividad, decimal codDatoDigital, decimal folio, Object archivo, Int32 kbytes, String formato)
        {
            Motor.Seguridad.Permiso("DatoDigitalXActividad", "I");

            dcIns.Parameters.Clear();
            dcIns.CommandText =
                  "INSERT INTO DatoDigitalXActividad_TSO " +
                  "(codactividad, coddatodigital, folio, archivo, kbytes, formato) " +
                  "VALUES (" +
                    Motor.CrearParam(dcIns, "CodActividad", codActividad) + "," +
                    Motor.CrearParam(dcIns, "CodDatoDigital", codDatoDigital) + "," +
                    Motor.CrearParam(dcIns, "Folio", folio) + "," +
                    Motor.CrearParam(dcIns, "Archivo", DbType.Binary, 2000000) + "," +
                    Motor.CrearParam(dcIns, "KBytes", kbytes) + "," +
                    Motor.CrearParam(dcIns, "Formato", formato) +
                  ")";

            // The file's bytes are assigned here because the Archivo parameter was created with
            // only a binary type and a size of 2000000.
            Motor.ValorParam(dcIns, "Archivo", archivo);

            Motor.EjecutarNoQuery(dcIns);

            // The key text for the audit trail; for example codActividad 5, codDatoDigital 2,
            // folio 1, kbytes 40 and formato "pdf" give "CodActividad=5 CodDatoDigital=2 Folio=1
            // KBytes=40 Formato=pdf".
            String llavePrimaria = String.Format(
                  "CodActividad={0} CodDatoDigital={1} Folio={2} KBytes={3} Formato={4}",
                  codActividad, codDatoDigital, folio, kbytes, formato);

            Motor.Auditoria.Pista("SO", "DatoDigitalXActividad", "I", llavePrimaria);
        }

        public void Eliminar(decimal codActividad, decimal codDatoDigital, decimal folio)
        {
            Motor.Seguridad.Permiso("DatoDigitalXActividad", "D");

            dcDel.Parameters.Clear();
            dcDel.CommandText = "DELETE FROM DatoDigitalXActividad_TSO " +
                                "WHERE codactividad = " + Motor.CrearParam(dcDel, "CodActividad", codActividad) +
                                " AND coddatodigital = " + Motor.CrearParam(dcDel, "CodDatoDigital", codDatoDigital) +
                                " AND folio = " + Motor.CrearParam(dcDel, "Folio", folio);

            Motor.EjecutarNoQuery(dcDel);

            String llavePrimaria = String.Format(
                  "CodActividad={0} CodDatoDigital={1} Folio={2}",
                  codActividad, codDatoDigital, folio);

            Motor.Auditoria.Pista("SO", "DatoDigitalXActividad", "D", llavePrimaria);
        }

        public decimal ObtenerUltimoFolio(decimal codActividad, decimal codDatoDigital)
        {
            String sql = "SELECT MAX(folio) FROM DatoDigitalXActividad_TSO " +
                          "WHERE codactividad = " + codActividad.ToString() +
                          " AND coddatodigital = " + codDatoDigital.ToString();

            // The scalar result is turned into text and parsed back as a decimal.
            return Decimal.Parse(Motor.LeerEscalar(sql, 0).ToString());
        }

        public DataTable DataSourceFiltro
        {
            get { return dsDatoDigitalXActividad.Tables["Filtro"]; }
        }

        public void ObtenerDatoDigital(decimal codActividad, decimal codDatoDigital, decimal folio, String ruta)
        {
            // This method opens the shared connection itself, and the finally block closes it even
            // when reading or writing fails.
            cnBD.Open();

            try
            {
                IDbCommand cmd = Motor.CrearCommand(cnBD);

                cmd.CommandText =
                      "SELECT archivo " +
                      "FROM DatoDigitalXActividad_TSO " +
                      "WHERE codactividad = " + Motor.CrearParam(cmd, "CodActividad", codActividad) +
                      " AND coddatodigital = " + Motor.CrearParam(cmd, "CodDatoDigital", codDatoDigital) +
                      " AND folio = " + Motor.CrearParam(cmd, "Folio", folio);

                long tamanoArreglo = 0;
                long numBytes;
                // A 128 KB buffer; the file is copied one buffer at a time instead of being held
                // whole in memory.
                byte[] arregloBytes = new byte[128 * 1024];

                // The output file is created before the query runs, so if no row matches, an empty
                // file is left at ruta.
                using (Stream salida = File.Create(ruta))
                {
                    // Sequential access lets the binary column be read in pieces, in order,
                    // through GetBytes.
                    using (IDataReader dr = Motor.CrearDataReader(cmd, System.Data.CommandBehavior.SequentialAccess))
                    {
                        if (dr.Read())
                        {
                            // Each call reads up to 131072 bytes starting at offset tamanoArreglo
                            // and returns 0 at the end; a 300 KB file (307200 bytes) reads as
                            // 131072, 131072, 45056, then 0.
                            while ((numBytes = dr.GetBytes(0, tamanoArreglo, arregloBytes, 0, 128 * 1024)) != 0)
                            {
                                salida.Write(arregloBytes, 0, (int)numBytes);
                                salida.Flush();

                                tamanoArreglo += numBytes;
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                cnBD.Close();
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            // The dataset, connection and commands are disposed only when called with disposing
            // true; the references are cleared in either case before the base class runs its own
            // Dispose.
            if (disposing)
            {
                dsDatoDigitalXActividad.Dispose();

                cnBD.Dispose();

                dcIns.Dispose();
                dcSel.Dispose();
                dcDel.Dispose();
            }

            dsDatoDigitalXActividad = null;

            cnBD = null;

            dcIns = null;
            dcSel = null;
            dcDel = null;

            base.Dispose(disposing);
        }
    }
}
