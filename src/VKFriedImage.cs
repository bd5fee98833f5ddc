/*
 * Pairs a downloaded texture with the VK user id it belongs to.
 */
using UnityEngine;

public class VKFriedImage{

    public Texture2D Img;

    public long VKUserId;
}
