/*
 * Holds the form fields for an external applicant and turns them into an
 * AuxilioSolicitanteExterno_MPE record for a given benefit code. Dto passes the four personal name
 * parts through FormatoTexto, copies the other fields unchanged and leaves out EmailConfirmar.
 */
using FendaNo.Modelo.PE.TO;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioSolicitanteExterno_M_TO
    {
        public decimal? Persona { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        /// <summary>
        /// RazonSocial is copied without FormatoTexto, unlike Apellido1, Apellido2, Nombre1 and
        /// Nombre2.
        /// </summary>
        public string RazonSocial { get; set; }
        public decimal CodTipoDocumento { get; set; } 
        public string NumDocumento { get; set; }
        public string Direccion { get; set; }
        public decimal CodCiudad { get; set; }
        public string Email { get; set; }
        public string EmailConfirmar { get; set; }
        public string Telefono { get; set; }
        public decimal? CodParentesco { get; set; }

        /// <summary>
        /// Persona and CodParentesco are copied as they are, so null stays null in the record. A
        /// null modelo throws NullReferenceException at the first field read, and CODPRESTACION
        /// comes only from the codPrestacion argument.
        /// </summary>
        public static AuxilioSolicitanteExterno_MPE Dto(AuxilioSolicitanteExterno_M_TO modelo, decimal codPrestacion)
        {
            var dto = new AuxilioSolicitanteExterno_MPE
            {

                CODPRESTACION = codPrestacion
                ,PERSONA = modelo.Persona
                ,APELLIDO1 = FendaNo.Modelo.HG.TO.FormatoTexto_M_TO.FormatoTexto(modelo.Apellido1)
                ,APELLIDO2 = FendaNo.Modelo.HG.TO.FormatoTexto_M_TO.FormatoTexto(modelo.Apellido2)
                ,NOMBRE1 = FendaNo.Modelo.HG.TO.FormatoTexto_M_TO.FormatoTexto(modelo.Nombre1)
                ,NOMBRE2 = FendaNo.Modelo.HG.TO.FormatoTexto_M_TO.FormatoTexto(modelo.Nombre2)
                ,RAZONSOCIAL = modelo.RazonSocial
                ,CODTIPODOCUMENTO = modelo.CodTipoDocumento
                ,NUMDOCUMENTO = modelo.NumDocumento
                ,DIRECCION = modelo.Direccion
                ,CODCIUDAD = modelo.CodCiudad
                ,EMAIL = modelo.Email
                ,TELEFONO = modelo.Telefono
                ,CODPARENTESCO = modelo.CodParentesco
            };
            return dto;
        }              
    }
}
