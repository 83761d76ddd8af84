/*
 * Reads a fixed set of configuration values through Motor, then uses the run parameters to either
 * generate files or refill tables, optionally clearing them first. It also maps a cargo type code
 * to initials through an alias table, and narrows the "CC" result by checking the employee's cost
 * center against a configured prefix. Ejecutar calls CargarConfiguraciones first, so the
 * configuracion fields are loaded before generating or filling.
 */
using System;
using EVROLIN.HG.Proceso;
using System.Data.SqlClient;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using EvbeLio.CL.Modelo;

namespace EvbeLio.Rpt.CL

{
    public partial class InterfazContableTOL : BaseBD, IArchivosPLanos
    {
        public void CargarConfiguraciones()
        {
            configuracion6344 = Motor.LeerConfiguracion(6344, "TOL1");
            configuracion6345 = Motor.LeerConfiguracion(6345, "TOL2");
            configuracion6359 = Motor.LeerConfiguracion(6359, "AC");
            configuracion6360 = Motor.LeerConfiguracion(6360, "AI");

            configuracion6346 = Motor.LeerConfiguracion(6346, "TOL2");
            configuracion6347 = Motor.LeerConfiguracion(6347, "TOL2");
            configuracion6348 = Motor.LeerConfiguracion(6348, "TOL3");
            configuracion6349 = Motor.LeerConfiguracion(6349, "TOL3");
            configuracion6350 = Motor.LeerConfiguracion(6350, "TOL4");
            configuracion6351 = Motor.LeerConfiguracion(6351, "TOL4");
            configuracion6364 = Motor.LeerConfiguracion(6364, "SUEBA");
            configuracion6365 = Motor.LeerConfiguracion(6365, "SUEBA");
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            CargarConfiguraciones();
            Int32 Generar, Regenerar;
            // Parameters 0, 3 and 4 go through Int32.Parse, so a non-numeric value throws before
            // any work starts.
            Int32 CodNomina = Int32.Parse(ResultadoParametro(0).ToString());

            Generar = (Int32.Parse(ResultadoParametro(3).ToString()));
            Regenerar = (Int32.Parse(ResultadoParametro(4).ToString()));
            // The first two characters of parameter 2 are passed to BorrarTablasTol; a value
            // shorter than two characters throws here.
            var aux = ResultadoParametro(2).ToString().Substring(0, 2);
          
                // Generar 1 generates files and Generar 2 fills tables; any other value does
                // nothing.
                if (Generar == 1) GenerarArchivos((CodNomina));
                if (Generar == 2)
                {
                    if (Regenerar == 1)
                    {
                        // With Regenerar 1, both clears run before LlenarTablas.
                        BorrarTablas();
                        BorrarTablasTol(aux);
                    LlenarTablas(CodNomina);
                    }
                    else
                        LlenarTablas(CodNomina);

              }
        }

        private static string EscaparSql(string valor)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. a'b
            // becomes a''b; null is returned as is.
            return valor == null ? valor : valor.Replace("'", "''");
        }

        public string buscarInicialesConAlias(string CodCargoTipo, string CodCentroCosto, string CodEmpleado)
        {
            var Aux = "Select CODSALIDA From ALIASNUMERODET_TH  "+
  "Where CODALIASNUMERO='VALINICARTIP' and CODENTRADA='" + EscaparSql(CodCargoTipo) + "'";
            var Iniciales = Motor.LeerEscalar(Aux, "").ToString();

            // Only "CC" is refined; any other result, or "CC" when configuration 5110 is empty, is
            // returned as read.
            if ( Iniciales.Equals("CC"))

                if (Motor.LeerConfiguracion(5110, "") != "")    
                {
                    string Inicial = "select 'X' from VINCULACIONDET_TPP where CODCENTROCOSTO like '" + EscaparSql(Motor.LeerConfiguracion(5110, "")) + "%' and CodEmpleado='" + EscaparSql(CodEmpleado) + "'";
                    // Matches cost centers starting with the configured value; a returned "X"
                    // gives NC, anything else gives ND.
                    var SC = Motor.LeerEscalar(Inicial, "").ToString() == "X";
                    if (SC)
                    {
                        Iniciales = "NC";
                    }
                    else
                    {
                        Iniciales = "ND";
                    }
                }
            return Iniciales;
        }

    }
}
