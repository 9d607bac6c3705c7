/*
 * Empty MonoBehaviour with no fields or methods; it adds no behaviour.
 */
using System;
[Serializable()]
public class effects : UnityEngine.MonoBehaviour
{
}
