/*
 * Declares callbacks for a received WebPacket and for an error flag with result text.
 */
using UnityEngine;
using JsonFx.Json;

public delegate void OnHttpRecvDelegate(WebPacket pak);
public delegate void OnResultDelegate(bool error, string result);
