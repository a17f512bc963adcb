// Placeholder for the missing transition_bright effect; the content build makes it a pass-through effect.
