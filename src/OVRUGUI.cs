/*
 * Declares an empty OVRUGUI class with no members or behaviour.
 */
using UnityEngine;

public class OVRUGUI {
}
