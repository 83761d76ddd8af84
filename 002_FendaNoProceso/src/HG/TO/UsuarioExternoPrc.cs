/*
 * Registers external users, and their links to employees, in the database of the user's entity.
 * Insertar and InsertarEmpleado first resolve that database's connection string from the entity
 * code through ObtenerCadenaConexion. They then look for an existing record and throw
 * ApplicationException on a duplicate before inserting. Insertar also creates a random password
 * with GenerarAleatorio, stores only its SeguridadPrc encryption and returns the plain text to the
 * caller.
 */
using FendaNo.BD;
using FendaNo.BD.HG.TO;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Proceso.AH;
using FendaNo.Proceso.PE;
using FendaNo.Proceso.Particular;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography;
using System.Text;


namespace FendaNo.Proceso.HG.TO
{
    public class UsuarioExternoPrc : BasePrc
    {
        private readonly UsuarioExternoBD_TO _usuarioExternoBD;

        public UsuarioExternoPrc(Motor motor) : base(motor)
        {
            _usuarioExternoBD = new UsuarioExternoBD_TO(Motor);
        }

        public UsuarioExterno_MH Seleccionar(decimal codTipoDocumento, string numeroDocumento, string cadenaConexion)
        {
            var usuarioExterno = _usuarioExternoBD.Seleccionar(codTipoDocumento, numeroDocumento, cadenaConexion);
            return usuarioExterno;
        }

        public UsuarioExterno_MH Seleccionar(string numeroDocumento, string cadenaConexion)
        {
            var usuarioExterno = _usuarioExternoBD.Seleccionar(numeroDocumento, cadenaConexion);
            return usuarioExterno;
        }

        /// <summary>
        /// InsertarEmpleado treats a null result as meaning no matching link exists.
        /// </summary>
        public UsuarioExternoEmpleado_MH SeleccionarEmpleado(decimal codTipoDocumento, string numeroDocumento, decimal codEmpleado, decimal codMotivoAcceso, string cadenaConexion)
        {
            var usuarioExternoEmpleado = _usuarioExternoBD.SeleccionarEmpleado(codTipoDocumento, numeroDocumento, codEmpleado, codMotivoAcceso, cadenaConexion);
            return usuarioExternoEmpleado;
        }

        /// <summary>
        /// The connection is resolved first, so an unknown entity is reported before any field is
        /// validated.
        /// </summary>
        public string Insertar(UsuarioExternoViewModel_TO usuarioExterno)
        {
            string cadenaConexion = ObtenerCadenaConexion(this.Motor, usuarioExterno.CodEntidad);

            // Dots and commas become "-" before Validar.EsNumero checks the value; the message
            // names points and special characters as what is refused.
            if (!Validar.EsNumero(usuarioExterno.NumeroDocumento.Replace(".", "-").Replace(",", "-")))
                throw new ApplicationException("El número de documento no puede llevar puntos o caracteres especiales.");

            if (!Validar.EsEmail(usuarioExterno.Email))
                throw new ApplicationException("El correo no es válido.");

            // The duplicate check uses the document number alone, so the same number under another
            // document type is also rejected.
            var model = Seleccionar(usuarioExterno.NumeroDocumento, cadenaConexion);

            if (model != null)
                throw new ApplicationException("Ya existe un usuario con identificación " + usuarioExterno.NumeroDocumento + ".");

            // New users are always stored active ("S").
            var usuarioExternoModel = new UsuarioExterno_MH
            {
                CODTIPODOCUMENTO = usuarioExterno.CodTipoDocumento,
                NUMERODOCUMENTO = usuarioExterno.NumeroDocumento,
                NOMBRE1 = usuarioExterno.Nombre1,
                NOMBRE2 = usuarioExterno.Nombre2,
                APELLIDO1 = usuarioExterno.Apellido1,
                APELLIDO2 = usuarioExterno.Apellido2,
                CELULAR = usuarioExterno.Celular,
                EMAIL = usuarioExterno.Email,
                DIRECCION = usuarioExterno.Direccion,
                ACTIVO = "S",
                NUMERODOCUMENTOAFP = usuarioExterno.NumeroDocumentoAFP
            };

            SeguridadPrc seg = new SeguridadPrc();
            // Twelve characters: four taken from "!@$?_-" and eight alphanumerics, then shuffled.
            string claveClaro = GenerarAleatorio(12, 4);
            usuarioExternoModel.CLAVE = SeguridadPrc.EncriptarUsuarioExterno(claveClaro);

            _usuarioExternoBD.Insertar(usuarioExternoModel, cadenaConexion);

            // Only this return carries the clear password; the database keeps the encrypted value.
            return claveClaro;
        }

        public void InsertarEmpleado(UsuarioExternoEmpleadoViewModel_TO usuarioExternoEmpleado)
        {
            string cadenaConexion = ObtenerCadenaConexion(this.Motor, usuarioExternoEmpleado.CodEntidad);

            // A link counts as a duplicate only when type, number, employee and access reason all
            // match, so the same person and employee can be linked again under another reason.
            var model = SeleccionarEmpleado(usuarioExternoEmpleado.CodTipoDocumento, usuarioExternoEmpleado.NumeroDocumento, usuarioExternoEmpleado.CodEmpleado, usuarioExternoEmpleado.CodMotivoAcceso, cadenaConexion);

            if (model != null)
                throw new ApplicationException($"Ya tiene asociado al empleado con código {usuarioExternoEmpleado.CodEmpleado}.");

            var usuarioExternoEmpleadoModel = new UsuarioExternoEmpleado_MH
            {
                CODTIPODOCUMENTO = usuarioExternoEmpleado.CodTipoDocumento,
                NUMERODOCUMENTO = usuarioExternoEmpleado.NumeroDocumento,
                CODTIPOUSUARIOEXTERNO = usuarioExternoEmpleado.CodTipoUsuarioExterno,
                CODEMPLEADO = usuarioExternoEmpleado.CodEmpleado,
                CODMOTIVOACCESO = usuarioExternoEmpleado.CodMotivoAcceso
            };

            _usuarioExternoBD.InsertarEmpleado(usuarioExternoEmpleadoModel, cadenaConexion);
        }

        /// <summary>
        /// Takes no connection string, unlike the other queries here.
        /// </summary>
        public List<MotivoAcceso_MH> CargarListaMotivoAcceso()
        {
            return _usuarioExternoBD.CargarListaMotivoAcceso();
        }

        /// <summary>
        /// Equal counts are allowed and give a string made only of symbols; a longer length fills
        /// the remainder with alphanumerics.
        /// </summary>
        public string GenerarAleatorio(int longitud, int cantidadNoAlfanumericos)
        {
            const string alfanumericos = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            const string noAlfanumericos = "!@$?_-";
            const string allCaracteres = alfanumericos + noAlfanumericos;

            // Validar que la cantidad de caracteres no alfanuméricos no sea mayor que la longitud total
            if (longitud < cantidadNoAlfanumericos)
                throw new ArgumentException("La cantidad de caracteres no alfanuméricos no puede ser mayor que la longitud total.");

            // Symbols are appended first and alphanumerics after them; ordering by a new Guid per
            // character then shuffles the two groups together.
            var resultado = new StringBuilder();
            using (var rng = RandomNumberGenerator.Create())
            {
                // Generar caracteres no alfanuméricos
                GenerarCaracteres(noAlfanumericos, cantidadNoAlfanumericos, rng, resultado);

                // Generar caracteres alfanuméricos
                GenerarCaracteres(alfanumericos, longitud - cantidadNoAlfanumericos, rng, resultado);
            }

            // Mezclar los caracteres para que no estén ordenados
            var caracteresMezclados = resultado.ToString().OrderBy(_ => Guid.NewGuid()).ToArray();
            return new string(caracteresMezclados);
        }

        public string ObtenerCadenaConexion(Motor motor, decimal codEntidad)
        {
            var operacionesEntidadMultientidadPrc = new OperacionesMultientidadPrc(motor);

            // Checked before any query, so entity code 0 fails with the no-link message.
            if (codEntidad == 0)
                throw new ApplicationException("El empleado no cuenta con registro de vinculación en una entidad.");

            // Only the first entity returned for the code is used.
            var entidad = operacionesEntidadMultientidadPrc.CargarEntidades(codEntidad).FirstOrDefault();

            if (entidad == null)
                throw new ApplicationException($"No fue posible cargar la entidad con código {codEntidad}");

            // Resolved through the entity's CODCONEXION; a null or empty result throws with the
            // entity name.
            var cadenaConexion = Conexion.ObtenerCadenaConexionXConexion(motor, entidad.CODCONEXION);

            if(string.IsNullOrEmpty(cadenaConexion))
                throw new ApplicationException("No fue posible cargar la conexión de la entidad " + entidad.ENTIDAD);

            return cadenaConexion;

        }

        /// <summary>
        /// Each character takes one random byte modulo the charset length. Example: byte 200 with
        /// the 62 alphanumerics gives index 14, "o"; with the six symbols it gives index 2, "$".
        /// </summary>
        private static void GenerarCaracteres(string charset, int cantidad, RandomNumberGenerator rng, StringBuilder resultado)
        {
            for (int i = 0; i < cantidad; i++)
            {
                var randomBytes = new byte[1];
                rng.GetBytes(randomBytes);
                var index = randomBytes[0] % charset.Length;
                resultado.Append(charset[index]);
            }
        }
    }
}
