/*
 * Scenery piece handed out by EnvironmentHolder; it adds nothing to TrailDependencyObject.
 */
using UnityEngine;

public class EnvironmentObject : TrailDependencyObject
{
    
}
