#!/bin/sh
# Stands in for the web browser in the preferences: records the link it is asked to open.
echo "$@" >> "${BROWSER_LOG:-/tmp/browser.log}"
