using System;

/* Attribute to specify that a member variable, property or field will persist in the editor */
public class RopePersistAttribute : Attribute
{
}
