/*
 * Holds one key frame: a time, an ease type, an optional event name and optional anchor point,
 * position, rotation, scale and opacity values, and converts it to and from a KeyFrame XML
 * element. Each value setter also raises a matching Has flag, so callers can tell which values a
 * frame actually carries. WriteXML emits child elements with numbers in invariant culture.
 * LoadFromXML reads child elements in any order until it reaches the closing KeyFrame tag.
 */
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class KeyFrame
	{
		/// <summary>
		/// LoadFromXML writes single components into these fields directly, bypassing the setters,
		/// and raises each Has flag once its block closes.
		/// </summary>
		private Vector3	 			_anchorpoint;
		private Vector3 			_position;
		private Quaternion 			_rotation;
		private Vector3 			_scale;
		private float				_opacity;

		/// <summary>
		/// A new frame reports no values set, while the fields keep their struct defaults,
		/// including an all-zero quaternion.
		/// </summary>
		public
		KeyFrame()
		{
			HasAnchorPoint = false;

			HasPosition = false;
			HasRotation = false;
			HasScale = false;

			HasOpacity = false;
		}

		public float KeyTime { get; set; }
		public KeyFrameEaseType EaseType { get; set; } 

		public Vector3 AnchorPoint
		{
			get 
			{
				return _anchorpoint;
			}
			set
			{ 
				// Any assignment, even of an identical value, marks the value as present.
				_anchorpoint = value; 
				HasAnchorPoint = true;
			}
		}
		
		public Vector3 Position
		{
			get 
			{
				return _position;
			}
			set
			{ 
				_position = value; 
				HasPosition = true;
			}
		}

		public Quaternion Rotation
		{
			get 
			{
				return _rotation;
			}
			set
			{ 
				_rotation = value; 
				HasRotation = true;
			}
		}

		public Vector3 Scale
		{
			get 
			{
				return _scale;
			}
			set
			{ 
				_scale = value; 
				HasScale = true;
			}
		}

		public float Opacity
		{
			get 
			{
				return _opacity;
			}
			set
			{ 
				_opacity = value; 
				HasOpacity = true;
			}
		}

		public string EventName { get; set; }

		/// <summary>
		/// The flags have public setters, so they can be cleared without changing the stored value.
		/// </summary>
		public bool HasAnchorPoint { get; set; }

		public bool HasPosition { get; set; }
		public bool HasRotation { get; set; }
		public bool HasScale { get; set; }
		public bool HasOpacity { get; set; }

		/// <summary>
		/// The Has flags are not consulted here, so Position, Rotation and Scale are written
		/// whatever they hold. Event is written only for a non-empty name.
		/// </summary>
		public void WriteXML(XmlWriter writer)
		{
			writer.WriteStartElement("KeyFrame");

			if (EventName != null && EventName.Length > 0)
			{
				writer.WriteElementString("Event", EventName);
			}
			writer.WriteElementString("EaseType", EaseType.ToString());
			// With invariant culture, 0.5 is written as "0.5" rather than "0,5" under a
			// comma-decimal locale, which matches what ReadContentAsFloat accepts.
			writer.WriteElementString("KeyTime", KeyTime.ToString(CultureInfo.InvariantCulture));

			writer.WriteStartElement("Position");
			writer.WriteElementString("X", Position.x.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("Y", Position.y.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("Z", Position.z.ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();

			writer.WriteStartElement("Rotation");
			writer.WriteElementString("W", Rotation.w.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("X", Rotation.x.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("Y", Rotation.y.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("Z", Rotation.z.ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();

			writer.WriteStartElement("Scale");
			// Only X is written as an absolute value, so a scale of (-2, 1, 1) is written as (2,
			// 1, 1).
			writer.WriteElementString("X", Mathf.Abs(Scale.x).ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("Y", Scale.y.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("Z", Scale.z.ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();

			// Always emits an explicit </KeyFrame> end tag rather than a self-closing form.
			writer.WriteFullEndElement();
		}


		/// <summary>
		/// Consumes nodes up to and including the matching KeyFrame end tag. Elements are matched
		/// by name only, and unknown names are skipped.
		/// </summary>
		public void
		LoadFromXML(XmlReader reader)
		{
			// Position and rotation fall back to zero and identity when their elements are absent.
			Position = Vector3.zero;
			Rotation = Quaternion.identity;
			EaseType = KeyFrameEaseType.None;
			
			// The assignments above went through the setters, which raised these flags, so the
			// flags are cleared again afterwards.
			HasPosition = false;
			HasRotation = false;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "KeyFrame")
				{
					break;
				}

				if (reader.Name == "KeyTime") 
				{
					// Read steps onto the text node, and ReadContentAsFloat parses it and moves
					// past it. Text that is not a float makes the read throw.
					reader.Read();
					KeyTime = reader.ReadContentAsFloat();
				}
				else if (reader.Name == "AnchorPoint")
				{
					// A component missing from the block keeps its earlier value. For example, a
					// block holding only X leaves Y and Z unchanged.
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "AnchorPoint")
						{
							break;
						}
						
						if (reader.Name == "X") 
						{
							reader.Read();
							_anchorpoint.x = reader.ReadContentAsFloat();
						}
						else if (reader.Name == "Y") 
						{
							reader.Read();
							_anchorpoint.y = reader.ReadContentAsFloat();
						}
						else if (reader.Name == "Z") 
						{
							reader.Read();
							_anchorpoint.z = reader.ReadContentAsFloat();
						}
					}
					HasAnchorPoint = true;
				}
				else if (reader.Name == "Position")
				{
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Position")
						{
							break;
						}
						
						if (reader.Name == "X") 
						{
							reader.Read();
							_position.x = reader.ReadContentAsFloat();
						}
						else if (reader.Name == "Y") 
						{
							reader.Read();
							_position.y = reader.ReadContentAsFloat();
						}
						else if (reader.Name == "Z") 
						{
							reader.Read();
							_position.z = reader.ReadContentAsFloat();
						}
					}
					HasPosition = true;
				}
				else if (reader.Name == "Rotation")
				{
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Rotation")
						{
							break;
						}
						
						if (reader.Name == "W") 
						{
							reader.Read();
							_rotation.w = reader.ReadContentAsFloat();
						}
						if (reader.Name == "X") 
						{
							reader.Read();
							_rotation.x = reader.ReadContentAsFloat();
						}
						else if (reader.Name == "Y") 
						{
							reader.Read();
							_rotation.y = reader.ReadContentAsFloat();
						}
						else if (reader.Name == "Z") 
						{
							reader.Read();
							_rotation.z = reader.ReadContentAsFloat();
						}
					}
					HasRotation = true;
				}
				else if (reader.Name == "Scale")
				{
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Scale")
						{
							break;
						}
						
						if (reader.Name == "X") 
						{
							reader.Read();
							_scale.x = reader.ReadContentAsFloat();
						}
						else if (reader.Name == "Y") 
						{
							reader.Read();
							_scale.y = reader.ReadContentAsFloat();
						}
						else if (reader.Name == "Z") 
						{
							reader.Read();
							_scale.z = reader.ReadContentAsFloat();
						}
					}
					HasScale = true;
				}
				else if (reader.Name == "Opacity") 
				{
					reader.Read();
					// The backing field is written directly, so the flag is raised explicitly.
					_opacity = reader.ReadContentAsFloat();

					HasOpacity = true;
				}
				else if (reader.Name == "Event") 
				{
					reader.Read();
					EventName = reader.ReadContentAsString();
				}

				else if (reader.Name == "EaseType") 
				{
					reader.Read();
					string easeType = reader.ReadContentAsString();
					// Enum.Parse matches names case-sensitively and throws for unknown text. The
					// names written by WriteXML through ToString parse back unchanged.
					EaseType = (KeyFrameEaseType) Enum.Parse(typeof(KeyFrameEaseType), easeType);
				}

			}

			
		}

	}
