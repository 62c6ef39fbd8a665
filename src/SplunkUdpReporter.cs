/*
 * Sends each batched update as one UTF-8 UDP datagram to the host and port in The.setup. Init
 * resolves the host and creates the client, and it must run before Write. A failed send logs the
 * error and turns statistics off globally. Shutdown closes the client and clears it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

class SplunkUdpReporter : AbstractStatisticReporter
{
	private IPEndPoint remoteEndPoint;	
	private UdpClient client;	
	
	public override void Write (GameUpdate gameUpdate)
	{
		string serializedData = gameUpdate.Serialize();			
		byte[] data = Encoding.UTF8.GetBytes(serializedData.ToCharArray());
		try {
			client.Send (data, data.Length, remoteEndPoint);			
		} catch (Exception e) {
			Debug.Log("Failed to flush stats:" + e);
			// Switching statistics off globally means one failed send affects every reporter, not
			// only this one.
			The.setup.statisticEnabled = false;
		}
	}
	
	public override void Init ()
	{
		IPHostEntry hostEntry = Dns.GetHostEntry (The.setup.splunkDomain);
		// Uses the first address that DNS returns for the host.
		IPAddress ip = hostEntry.AddressList[0];		
		remoteEndPoint = new IPEndPoint(ip, The.setup.splunkPort);		
		client = new UdpClient ();
	}
	
	public override void Shutdown ()
	{
		if (client != null) {
			client.Close ();
			client = null;
		}
	}

    public override void SetUserId(string userId)
    {
        // nothing
    }
		
}
