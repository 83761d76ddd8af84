/*
 * Batch job that processes the day's return novelties for beneficiaries, writing each one into its
 * entity's database inside a local transaction and numbering them with a running sequence. One
 * validator and one central NovedadBD serve every item, and the day from ObtenerDia selects the
 * list. A failure rolls back that entity's work and is logged centrally against the novelty code,
 * after which the next item is tried.
 */
namespace EvbeLio.PP.Proceso
{
    using System;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;
    using EvbeLio.FM.BD;
    using EvbeLio.FM.Modelo;
    using EvbeLio.HG.Modelo;
    using EvbeLio.PP.Modelo;
    public class CancelarNovedadesBeneficiarioPrc : IProcesoContinuo
    {
        private readonly Motor _motor;

        public CancelarNovedadesBeneficiarioPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
			using(ValidarMultientidadPrc validarMultientidadPrc = new ValidarMultientidadPrc(_motor))
			{
				using (var novedadBD = new NovedadBD(_motor))
				{
					// Shared by every item through the lambda, and it advances only after a
					// successful commit.
					int consecutivo = 1;
					var diaNovedad = novedadBD.ObtenerDia();
					var listaNovedades = novedadBD.ListaNovedadesDevolucion(diaNovedad);
					listaNovedades.ForEach(novedad =>
					{
						try
						{
							var entidadConConexion =
							validarMultientidadPrc.SeleccionarEntidad(novedad.CODENTIDAD);
							var conexion =
							validarMultientidadPrc.SeleccionarConexion(entidadConConexion.CODCONEXION);

							string clave = "CLAVE_CIFRADO_PLACEHOLDER";
							string user = conexion.USUARIOBD;
							string newPassword = SeguridadBD.Desencriptar(conexion.CLAVEBD, clave);
							string cadenaConexion = conexion.CADENACONEXION;
							int tipo = Convert.ToInt32(conexion.TIPOBD);
							int proveedor = Convert.ToInt32(conexion.PROVEEDORBD);
							Certificado certificado = new Certificado(user,
							newPassword, cadenaConexion, (EnumProveedorBD)proveedor,
							(EnumTipoBD)tipo, conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
							Motor motor = new Motor(certificado);

							motor.Certificado.Usuario = _motor.Certificado.Usuario;

							using (var novedadTFMBD = new NovedadBD(motor))
							{
								try
								{
									novedadTFMBD.IniciarTransaccion();

									// The data layer returns the sequence to use, starting from
									// the current value. For example, with consecutivo 1 and a
									// returned 5, the process record gets "5" and the next item
									// starts from 6.
									consecutivo = novedadTFMBD.ConsecutivoDevolucion(consecutivo);
									novedadTFMBD.InsertarProcesoTFMContinuo(consecutivo.ToString(),
									novedad.CODNOVEDAD.ToString());
									novedadTFMBD.ActualizarProcesoNovedadTFM(novedad.CODNOVEDAD);
									novedadTFMBD.ActualizarNovedadTFMContinuo(novedad);

									// The four steps commit together. A failure in any of them
									// reaches the catch, which rolls back and rethrows to the
									// outer handler.
									novedadTFMBD.ConfirmarTransaccion();
									consecutivo++;
								}
								catch (Exception e)
								{
									novedadTFMBD.CancelarTransaccion();
									throw e;
								}
							}
						}
						catch (Exception ex)
						{
							string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
							// Stored through the central engine, outside the rolled-back entity
							// transaction, keyed by the novelty code.
							novedadBD.InsertarNovedadError(novedad.CODNOVEDAD, mensaje);
						}
					});
				}
			}
        }
    }
}
