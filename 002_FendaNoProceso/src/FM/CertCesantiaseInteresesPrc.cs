/*
 * Loads severance and severance-interest certificate requests, reports whether each request's
 * generated file can be downloaded, and queues new certificate report requests. The request list
 * comes from CertCesantiaseInteresesBD. CargarArchivoPeticion then groups the requests by
 * connection, resolves each connection's entity and connection string, and reads that group's file
 * rows from that database. Finally it sets Descargar and Archivo on every request that has a
 * matching row. GenerarPeticionReporte serializes the entity and employee codes into a PeticionFM,
 * passes it to PeticionPrc.InsertarAFM and returns the decimal that call produces.
 */
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.AH;
using FendaNo.Proceso.PE;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.FM
{
    public class CertCesantiaseInteresesPrc : BasePrc
    {
        private readonly CertCesantiaseInteresesBD _certCesantiaseInteresesBD;
        private readonly PeticionPrc _peticionPrc;

        public CertCesantiaseInteresesPrc(Motor motor) : base(motor)
        {
            _certCesantiaseInteresesBD = new CertCesantiaseInteresesBD(motor);
            _peticionPrc = new PeticionPrc(motor);
        }

        /// <summary>
        /// Loads requests with no employee filter and fills in their file status before returning
        /// the same list.
        /// </summary>
        public List<PeticionArchivoCertCes_M> CargarPeticiones()
        {
            var peticiones = _certCesantiaseInteresesBD.CargarPeticiones();
            CargarArchivoPeticion(peticiones);
            return peticiones;
        }

        /// <summary>
        /// Works like the parameterless overload but loads only the given employee's requests.
        /// </summary>
        public List<PeticionArchivoCertCes_M> CargarPeticiones(decimal codEmpleado)
        {
            var peticiones = _certCesantiaseInteresesBD.CargarPeticiones(codEmpleado);
            CargarArchivoPeticion(peticiones);
            return peticiones;
        }

        /// <summary>
        /// Mutates the requests in place; a null or empty list returns before any entity is loaded.
        /// </summary>
        private void CargarArchivoPeticion(List<PeticionArchivoCertCes_M> peticiones)
        {
            if (peticiones == null || !peticiones.Any()) return;
            var entidades = _certCesantiaseInteresesBD.CargarEntidades();
            var archivosPeticiones = new List<PeticionArchivo_M>();

            // Grouping by CodConexion means one file query per connection rather than one per
            // request. A group whose connection matches no entity is skipped, so its requests keep
            // whatever Descargar and Archivo values they already had.
            var peticionesPorConexion = peticiones.GroupBy(p => p.CodConexion);

            foreach (var grupo in peticionesPorConexion)
            {
                var entidad = entidades.FirstOrDefault(e => e.CODCONEXION == grupo.Key);
                if (entidad == null) continue;

                // Throws ApplicationException when the entity code is 0, when the entity cannot be
                // loaded or when its connection string is empty, and that exception ends the whole
                // load.
                var cadenaConexion = ObtenerCadenaConexion(Motor, entidad.CODENTIDAD);
                var codigosPeticion = grupo.Select(p => p.CodPeticion).ToList();
                // File rows for the group's request codes are read through CertificadoIngRetBD
                // against the connection string resolved for that entity.
                var archivos = new CertificadoIngRetBD(Motor).CargarPeticionesArchivo(codigosPeticion, cadenaConexion);
                archivosPeticiones.AddRange(archivos);
            }

            foreach (var peticion in peticiones)
            {
                // Only the first file row with the same CODPETICION is used; a request with no row
                // is left untouched.
                var archivo = archivosPeticiones.FirstOrDefault(a => a.CODPETICION == peticion.CodPeticion);
                if (archivo == null) continue;

                // State T marks a finished file, and Archivo receives its content. State E
                // produces an error message and any other state an in-progress message, with
                // Descargar false in both cases.
                if (archivo.ESTADO == "T")
                {
                    peticion.Descargar = true;
                    peticion.Archivo = archivo.ARCHIVO;
                }
                else
                {
                    peticion.Descargar = false;
                    peticion.Archivo = archivo.ESTADO == "E"
                        ? $"Peticion {peticion.CodPeticion} con error. Por favor consulte con su proveedor"
                        : $"Peticion {peticion.CodPeticion} en curso. Espere a que termine el proceso.";
                }
            }
        }

        

        public async Task<decimal> GenerarPeticionReporte(CertCesantiaseInteresesVM modelo)
        {
            var parametros = new List<PeticionFMParametro>()
            {
                new PeticionFMParametro(){Posicion = 0, Tipo = "N", Valor = modelo.CodEntidad?.ToString()},
                new PeticionFMParametro(){Posicion = 1, Tipo = "N", Valor = modelo.CodEmpleado.ToString()},
            };
            // The report code comes from the CCI_CODREP setting read through LeerConfiguracion2;
            // decimal.Parse throws FormatException if the value read is not numeric.
            var codigoReporte = decimal.Parse(Motor.LeerConfiguracion2("CCI_CODREP", "10653"));
            var peticionFM = new PeticionFM()
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "ArchivoCertCesantiasIntPrc"
            };
            // For CodEntidad 7 and CodEmpleado 15 the request text is
            // ExtractoInteresesCesantiasFM(7,15). A null CodEntidad leaves an empty slot in the
            // text and a null Valor in parameter 0.
            var peticion = new Peticion_MH()
            {
                PETICION = $"ExtractoInteresesCesantiasFM({modelo.CodEntidad},{modelo.CodEmpleado})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM),
                CODREPORTE = codigoReporte
            };

            return await _peticionPrc.InsertarAFM(peticion);
        }

        /// <summary>
        /// Reaches the connection string in two steps: the entity code is mapped to an entity
        /// through OperacionesMultientidadPrc, then that entity's CODCONEXION is mapped to a
        /// connection string.
        /// </summary>
        private string ObtenerCadenaConexion(Motor motor, decimal codEntidad)
        {
            var entidadMultiPrc = new OperacionesMultientidadPrc(motor);
            if (codEntidad == 0)
                throw new ApplicationException("El empleado no cuenta con registro de vinculación en una entidad.");
            var entidad = entidadMultiPrc.CargarEntidades(codEntidad).FirstOrDefault();
            if (entidad == null)
                throw new ApplicationException($"No fue posible cargar la entidad con código {codEntidad}");
            var cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXConexion(motor, entidad.CODCONEXION);
            if (string.IsNullOrEmpty(cadenaConexion))
                throw new ApplicationException("No fue posible cargar la conexión de la entidad " + entidad.ENTIDAD);
            return cadenaConexion;
        }
    }
}
