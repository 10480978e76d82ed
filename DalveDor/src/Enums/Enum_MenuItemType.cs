/*
 * String constants naming the menu entries for documents and exit.
 */
namespace DalveDor.Enums
{
    public static class Enum_MenuItemType
    {
        public const string Documentos = "Documentos";
        public const string Salir = "Salir";
    }
}
