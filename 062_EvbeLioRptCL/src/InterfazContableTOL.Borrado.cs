/*
 * Deletes payroll rows whose tipo_nomina starts with a given prefix and reports progress on the
 * current request's status. Each method opens a connection into the cnBD field and runs two
 * parameterized LIKE deletes on it. If both succeed, it marks the request finished; any exception
 * is logged and recorded as an Error status. BorrarTablas takes its prefix from
 * ResultadoParametro(2), while BorrarTablasTol takes it from its argument.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;

namespace EvbeLio.Rpt.CL
{
	public partial class InterfazContableTOL : BaseBD, IArchivosPLanos
    {
		public void BorrarTablas()
		{
			bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Examinando Datos...");
			try
			{
				cnBD = Motor.CrearConnection();
				using (cnBD)
				{
					using (var cmd = Motor.CrearCommand(cnBD))
					{
						cmd.CommandText = " delete from mnomina where tipo_nomina like " + Motor.CrearParam(cmd, "Liquidacion");
						// Appending "%" turns LIKE into a prefix match: a value of "LIQ" deletes
						// every row whose tipo_nomina begins with "LIQ".
						Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2) + "%");
						Motor.EjecutarNoQuery(cmd);
					}

					using (var cmd = Motor.CrearCommand(cnBD))
					{
						cmd.CommandText = " delete from dnomina where tipo_nomina like " + Motor.CrearParam(cmd, "Liquidacion");
						Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2) + "%");
						Motor.EjecutarNoQuery(cmd);
					}

					// Reached only when both deletes complete; otherwise the catch sets Error
					// instead.
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Examinacion Terminada");
				}
			}
			catch (Exception ex)
			{
				UtilHG.EventoCatch(ex);
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
			}
			finally
			{
				// Closes the connection only if it is still open when the method exits.
				if (cnBD != null && cnBD.State == ConnectionState.Open)
					cnBD.Close();
			}
		}

        public void BorrarTablasTol(string Nomina)
        {
			bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Examinando Datos...");
			try
			{
				cnBD = Motor.CrearConnection();
				using (cnBD)
				{
					using (var cmd = Motor.CrearCommand(cnBD))
					{
						cmd.CommandText = " delete from MNOMINATOL where tipo_nomina like " + Motor.CrearParam(cmd, "Liquidacion");
						// A null or empty Nomina yields "%", which matches every non-null
						// tipo_nomina.
						Motor.ValorParam(cmd, "Liquidacion", $"{Nomina}%");
						Motor.EjecutarNoQuery(cmd);
					}

					using (var cmd = Motor.CrearCommand(cnBD))
					{
						cmd.CommandText = " delete from dnominatol where tipo_nomina like " + Motor.CrearParam(cmd, "Liquidacion");
						Motor.ValorParam(cmd, "Liquidacion", $"{Nomina}%");
						Motor.EjecutarNoQuery(cmd);
					}

					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Examinacion Terminada");
				}
			}
			catch (Exception ex)
			{
				UtilHG.EventoCatch(ex);
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
			}
			finally
			{
				if (cnBD != null && cnBD.State == ConnectionState.Open)
					cnBD.Close();
			}
		}
    }
}
