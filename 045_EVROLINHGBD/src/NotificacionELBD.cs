#region Librerías
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
#endregion

namespace EVROLIN.HG.BD
{
	/// <summary>
	/// Clase con métodos de acceso a datos para los datos de Notificación &amp; excepciones en la loquería
	/// </summary>
	public class NotificacionELBD : BaseBD
	{
		#region Variables globales
		private Contexto.HGContexto _HGContexto;
		private System.Data.IDbConnection _dbConnection;
		#endregion

		#region Contructores
		/// <summary>
		/// Constructor de la clase NotificacionELBD
		/// </summary>
		public NotificacionELBD(Motor MotorBD) : base(MotorBD)
		{
			this._HGContexto = new Contexto.HGContexto(this.Motor);
			this._dbConnection = this.Motor.CrearConnection();
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this._HGContexto.Dispose();
				this._dbConnection.Dispose();
			}

			this._HGContexto = null;
			this._dbConnection = null;
			base.Dispose(disposing);
		}

		#region Métodos Públicos
		/// <summary>
		/// Seleccionar Notificaciones de excepciones de nómina - Activas
		/// </summary>
		public List<NotificacionEL_MH> SeleccionarNotificacionEL()
		{
			return this._HGContexto.NotificacionEL_MH.Where(x => x.ACTIVA == "S").ToList();
		}

		/// <summary>
		/// Seleccionar Notificacion El de un empleado específico
		/// </summary>
		public NotificacionELEmpleado_MH SeleccionarNotificacionELEmpleado(decimal codEmpleado, decimal codNotificacionEL)
		{
			return this._HGContexto.NotificacionELEmpleado_MH.Where(x => x.CODEMPLEADO == codEmpleado && x.CODNOTIFICACIONEL == codNotificacionEL).FirstOrDefault();
		}

		/// <summary>
		/// Agrega o actualiza un registro en base de datos de la última notificación realizada a un usuario
		/// </summary>
		public void ActualizarNotificacionELEmpleado(decimal codEmpleado, decimal codNotificacionEL, decimal minutosProximaEjecucion, string mensaje = null)
		{
			NotificacionELEmpleado_MH notificacionELEmpleado = this._HGContexto.NotificacionELEmpleado_MH.Where(x => x.CODEMPLEADO == codEmpleado && x.CODNOTIFICACIONEL == codNotificacionEL).FirstOrDefault();
			// There is one row per employee and alert type. The first alert inserts it, and later
			// alerts overwrite both dates and the message, including with a null message.
			if (notificacionELEmpleado == null)
			{
				notificacionELEmpleado = new NotificacionELEmpleado_MH
				{
					CODEMPLEADO = codEmpleado,
					CODNOTIFICACIONEL = codNotificacionEL,
					FECHAULTIMAEJECUCION = DateTime.Now,
					FECHAPROXIMAEJECUCION = DateTime.Now.AddMinutes(Convert.ToInt32(minutosProximaEjecucion)),
					ULTIMOMENSAJE = mensaje,
				};

				this._HGContexto.NotificacionELEmpleado_MH.Add(notificacionELEmpleado);
				this._HGContexto.SaveChanges();
			}
			else
			{
				notificacionELEmpleado.FECHAULTIMAEJECUCION = DateTime.Now;
				// Convert.ToInt32 rounds the decimal to the nearest integer, with halves going to
				// even, so 2.5 becomes 2. For example, 90 minutes at 10:00 gives a next run at
				// 11:30.
				notificacionELEmpleado.FECHAPROXIMAEJECUCION = DateTime.Now.AddMinutes(Convert.ToInt32(minutosProximaEjecucion));
				notificacionELEmpleado.ULTIMOMENSAJE = mensaje;

				this._HGContexto.SaveChanges();
			}
		}

		/// <summary>
		/// Consulta si hay novedades de tipo beneficiarios (Tabla) con certificado discapacidad vencidos
		/// </summary>
		public bool NovedadBeneficiarioCertificadoDiscapacidadVencido(decimal codEmpleado)
		{
			using (IDbCommand command = this.Motor.CrearCommand(this._dbConnection))
			{
				command.CommandText = @"SELECT N.CODNOVEDAD, N.CODEMPLEADO, N.CODTIPODOCUMENTO, N.NUMERODOCUMENTO, N.FECHARESPUESTA
					FROM NOVEDAD_TFM N
					WHERE N.CODEMPLEADO = " + Motor.CrearParam(command, "codEmpleado", codEmpleado) + @"
					AND N.ESCERTIFICADODISCAPACIDAD = 'S'
					AND N.CODESTADONOVEDAD = 2
					AND N.FECHARESPUESTA IS NOT NULL
					AND N.CODTIPODOCUMENTO IS NOT NULL
					AND N.NUMERODOCUMENTO IS NOT NULL";

				DataTable dtb = new DataTable();
				this.Motor.CargarDatos(dtb, command);
				// With no rows, the configured day count is never read.
				if (dtb.Rows.Count > 0)
				{
					// Only one row per document type and number is kept, with its latest response
					// date. An older certificate of the same beneficiary never decides expiry on
					// its own. The casts cannot meet DBNull because the query excludes null values
					// in these columns.
					List<Tuple<decimal, string, DateTime>> registros = dtb.AsEnumerable().GroupBy(x => new { CodTipoDocumento = (decimal)x["CODTIPODOCUMENTO"], NumeroDocumento = (string)x["NUMERODOCUMENTO"] })
						.Select(x => new Tuple<decimal, string, DateTime>(x.Key.CodTipoDocumento, x.Key.NumeroDocumento, x.Max(y => (DateTime)y["FECHARESPUESTA"]))).ToList();

					// Vigencia del certificado en días
					int dia = ObtenerDiaCertificado();

					// True as soon as any beneficiary's latest certificate, moved forward by the
					// configured days, has reached the current local time.
					return registros.Any(x => Comun.Fecha.SumaDias30(x.Item3, dia) <= DateTime.Now);
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Obtiene la cantidad de días que se mantendrá vigente el certificado de discapacidad
		/// </summary>
		private int ObtenerDiaCertificado()
		{
			ALIASNUMERODET_TFM aliasAlertNumeroDet = _HGContexto.AliasNumeroDet_TFM.Where(x => x.CODALIASNUMERO == "CANTDIAALERTBN").FirstOrDefault();
			// The day count is stored as text under CANTDIAALERTBN. int.Parse throws if it is not
			// a whole number.
			return int.Parse(aliasAlertNumeroDet.CODSALIDA);
		}
		#endregion
	}
}
