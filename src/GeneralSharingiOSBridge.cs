/*
 * Declares an empty class with no fields or methods.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class GeneralSharingiOSBridge {


}
