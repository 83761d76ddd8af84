/*
 * Holds the form fields for an Apoderado and turns them into an AuxilioApoderado_MPE record for a
 * given benefit code. Dto passes the four name parts through FormatoTexto and copies document,
 * card, address, city, phone and email fields unchanged.
 */
using FendaNo.Modelo.PE.TO;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioApoderado_M_TO
    {
        public string Apellido1  { get; set; }
        public string Apellido2 { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string NumTarjetaProfesional { get; set; }
        public string NoEsAbogadoRelacion { get; set; }
        public string Direccion { get; set; }
        public decimal CodCiudad { get; set; }
        public string Telefono { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// EmailConfirmar has no counterpart in the record Dto builds, so only Email reaches it.
        /// </summary>
        public string EmailConfirmar { get; set; }

        /// <summary>
        /// Dto reads modelo without a null check, so a null modelo throws NullReferenceException at
        /// the first field read. CODPRESTACION comes from the codPrestacion argument, not from the
        /// model, so the caller decides which benefit the record belongs to.
        /// </summary>
        public static AuxilioApoderado_MPE Dto(AuxilioApoderado_M_TO modelo, decimal codPrestacion)
        {
            var dto = new AuxilioApoderado_MPE
            {
                CODPRESTACION = codPrestacion
                ,APELLIDO1 = FendaNo.Modelo.HG.TO.FormatoTexto_M_TO.FormatoTexto(modelo.Apellido1)
                ,APELLIDO2 = FendaNo.Modelo.HG.TO.FormatoTexto_M_TO.FormatoTexto(modelo.Apellido2)
                ,NOMBRE1 = FendaNo.Modelo.HG.TO.FormatoTexto_M_TO.FormatoTexto(modelo.Nombre1)
                ,NOMBRE2 = FendaNo.Modelo.HG.TO.FormatoTexto_M_TO.FormatoTexto(modelo.Nombre2)
                ,CODTIPODOCUMENTO = modelo.CodTipoDocumento
                ,NUMDOCUMENTO = modelo.NumDocumento
                ,NUMTARJETAPROFESIONAL = modelo.NumTarjetaProfesional
                ,NOESABOGADORELACION = modelo.NoEsAbogadoRelacion
                ,DIRECCION = modelo.Direccion
                ,CODCIUDAD = modelo.CodCiudad
                ,TELEFONO = modelo.Telefono
                ,EMAIL = modelo.Email
            };
            return dto;
        }      
    }
}
